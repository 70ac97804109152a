/*
 * Plays the example level through the text lines that Example.Play takes, then checks the status
 * line it returns and the objects, sounds and settings in the scene. xUnit makes a new instance
 * for each test, so the constructor clears the scene and PlayerPrefs and builds level 1 at quality
 * 3 every time. Tests that buy, restore or load the menu leave level 1, so they call Build again
 * to put it back. Times count in Play's 0.02 s frames, so wait 3.6 is 180 frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Played through the example's level. The engine's state is static, so the tests run one at a time (one class),
// each from a cleared scene and PlayerPrefs.
public class LevelTests
{
    private static BR_Control control => Example.control;

    /// <summary>
    /// noads is static and a purchase sets it, so it is reset here; Scene.Clear also puts timeScale
    /// back to 1 after the pause test.
    /// </summary>
    public LevelTests()
    {
        Scene.Clear();
        StoreControl.noads = false;
        Example.Build(3);
    }

    /// <summary>
    /// Find sees only active objects, so this throws for a name that is gone or hidden.
    /// </summary>
    private static List<AudioClip> Played(string name) => GameObject.Find(name).transform.audio.played;

    [Fact]
    public void QualityAndWeaponAtStart()
    {
        // Cleared again, or the constructor's quality-3 objects would stay beside the new ones and
        // Find could return either.
        Scene.Clear();
        Example.Build(1);
        Assert.Equal("bullets 6 | killed 0 | health 22 | shows: pistol pause ready | level 1", Example.Play("wait 0.02"));
        Assert.False(control.muzzleFlashPistolLOW.activeSelf);
        Assert.True(control.muzzleFlashPistolHIGH.activeSelf);
    }

    [Fact]
    public void ReadyGrowsAndGoesAfterThreeAndAHalfSeconds()
    {
        // 3.4 s is 170 frames; the touch at 3.42 s still fires nothing, and the ten frames of wait
        // 0.2 carry time past 3.5 s.
        Example.Play("wait 3.4");
        Assert.True(control.ReadyGO.transform.localScale.x > 3);
        Assert.StartsWith("bullets 6 ", Example.Play("touch 400 240 Began"));
        Assert.DoesNotContain("ready", Example.Play("wait 0.2"));
    }

    [Fact]
    public void PistolFiresTowardTheTouch()
    {
        Example.Play("wait 3.6");
        Assert.StartsWith("bullets 5 ", Example.Play("touch 250 240 Began"));
        Assert.Same(control.soundPistol, Played("Mechanics").Last());
        Assert.True(control.muzzleFlashPistolHIGH.activeSelf);
        Assert.Equal(33.94f, control.muzzleFlashPistolHIGH.transform.localRotation.eulerAngles.y, 0.01f);
        // 0.06 s is three frames.
        Example.Play("wait 0.06");
        Assert.False(control.muzzleFlashPistolHIGH.activeSelf);
    }

    [Fact]
    public void ShotgunFiresAndReloadsItself()
    {
        // The purchase loads level 0, which clears the scene, so Build puts level 1 back with the
        // weapon now stored.
        GameObject.Find("buyShotgun").GetComponent<buyShotgun>().purchaseSuccess(1);
        Example.Build(3);
        Assert.Contains("bullets 2 | killed 0 | health 22 | shows: shotgun pause |", Example.Play("wait 3.6"));
        Example.Play("touch 400 240 Began");
        Assert.Same(control.soundEscopeta, Played("Mechanics").Last());
        // The second shot empties the two-round magazine, and the reload sound plays on that same
        // frame; 1.1 s is 55 frames.
        Assert.StartsWith("bullets 0 ", Example.Play("touch 400 240 Began"));
        Assert.Same(control.soundEscopetaReload, Played("Mechanics").Last());
        Assert.StartsWith("bullets 2 ", Example.Play("wait 1.1"));
    }

    [Fact]
    public void MachineGunFiresWhileHeldAndReloadsOnANewTouch()
    {
        GameObject.Find("buyMachinegun").GetComponent<buyMachinegun>().purchaseSuccess(1);
        Example.Build(3);
        Example.Play("wait 3.6");
        Example.Play("touch 400 240 Began");
        Assert.True(control.muzzleFlashMetralletaHIGH.activeSelf);
        // Right after the first shot, held touches fire nothing; eight more frames (0.16 s) pass
        // before a Stationary touch fires again.
        Assert.StartsWith("bullets 29 ", Example.Play("touch 400 240 Stationary"));
        Assert.StartsWith("bullets 29 ", Example.Play("touch 400 240 Moved"));
        Example.Play("wait 0.16");
        Assert.StartsWith("bullets 28 ", Example.Play("touch 400 240 Stationary"));
        Example.Play("touch 400 240 Ended");
        Assert.False(control.muzzleFlashMetralletaHIGH.activeSelf);

        Example.Play("touch 250 240 Began");
        // 300 held frames are 6 s of holding, and within them the empty click is expected twice.
        for (int n = 0; n < 300; n++)
            Example.Play("touch 250 240 Stationary");
        Assert.False(control.muzzleFlashMetralletaHIGH.activeSelf);
        Assert.Equal(2, Played("Mechanics").Count(c => c == control.soundMetralletaSinBalas));
        Assert.StartsWith("bullets 0 ", Example.Play("touch 400 240 Began"));
        Assert.Same(control.soundMetralletaReload, Played("Mechanics").Last());
        Assert.StartsWith("bullets 30 ", Example.Play("wait 1.3"));
    }

    [Fact]
    public void PistolReloadsAtNoBulletsAndDoesNotFireMeanwhile()
    {
        Example.Play("wait 3.6");
        // (700, 300) is on no button, so each touch is a shot; six of them empty the pistol.
        for (int n = 0; n < control.numPistolBullets; n++)
            Example.Play("touch 700 300 Began");
        Assert.Same(control.soundPistolReload, Played("Mechanics").Last());
        Assert.StartsWith("bullets 0 ", Example.Play("touch 700 300 Began"));
        Assert.StartsWith("bullets 6 ", Example.Play("wait 1.1"));
    }

    [Fact]
    public void HitsOnTombs()
    {
        Example.Play("wait 3.6");
        // Five shots at TumbaCercana's screen point make no clone and the sixth makes one, a unit
        // behind the tomb along z; the tomb's source records one sound per shot.
        for (int n = 0; n < 5; n++)
            Example.Play("touch 550 100 Began");
        Assert.Null(GameObject.Find("zombiTumba(Clone)"));
        Example.Play("touch 550 100 Began");
        Assert.Equal(GameObject.Find("TumbaCercana").transform.position.z + 1, GameObject.Find("zombiTumba(Clone)").transform.position.z, 0.001f);
        Assert.Equal(6, Played("TumbaCercana").Count);

        // The pistol is empty after six shots, so the 1.1 s wait lets it reload before the shot at
        // Tumba.
        Example.Play("wait 1.1");
        Example.Play("touch 250 100 Began");
        Assert.Contains(Played("Tumba").Last(), new[] { control.tumbaAudio1, control.tumbaAudio2 });
        Assert.Equal(GameObject.Find("Tumba").transform.position.y + 1, GameObject.Find("explosion(Clone)").transform.position.y, 0.001f);
    }

    [Fact]
    public void ZombiesDieAndTheAttackerTakesHealthWhileItLives()
    {
        // 5.1 s is 255 frames, past the attacker's 5 s interval once; three shots kill each
        // three-life zombie, using all six pistol rounds.
        Assert.Contains("health 21 ", Example.Play("wait 5.1"));
        for (int n = 0; n < 3; n++)
            Example.Play("touch 400 240 Began");
        for (int n = 0; n < 3; n++)
            Example.Play("touch 550 240 Began");
        Assert.Contains("killed 2 ", Example.Play("wait 5"));
        Assert.Null(GameObject.Find("Zombi1"));
        Assert.Null(GameObject.Find("ZombiAtaque"));
        Assert.Contains("health 21 ", Example.Play("wait 5"));
    }

    [Fact]
    public void HealthImageAndDeath()
    {
        Salud salud = GameObject.Find("Salud").GetComponent<Salud>();
        Example.Play("wait 0.02");
        Assert.Same(salud.ImagenSalud[21], salud.guiTexture.texture);
        // Lowered so the attacker's first hit at 5 s brings health to 0.
        Salud.nSalud = 1;
        Example.Play("wait 5.1");
        Assert.True(salud.animCamaraHIGH.GetBool("muerte"));
        Assert.False(salud.animCamaraLOW.GetBool("muerte"));
        Assert.False(control.gameObject.activeSelf);
        Assert.Single(Played("Salud"), salud.sonidoMuerte);
        // 5.1 + 2.8 = 7.9 s is still level 1, while 8.1 s shows the menu.
        Assert.EndsWith("level 1", Example.Play("wait 2.8"));
        Assert.EndsWith("level menu", Example.Play("wait 0.2"));
    }

    [Fact]
    public void PauseStopsTimeAndFire()
    {
        Example.Play("wait 3.6");
        // With timeScale at 0, Time.time stands still, and the touch at the screen centre fires
        // nothing.
        Assert.Contains("shows: pistol unpause paused ", Example.Play("touch 770 450 Began"));
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("bullets 6 ", Example.Play("touch 400 240 Began"));
        Assert.Contains("shows: pistol pause ", Example.Play("touch 50 450 Began"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscapeLoadsTheMenu()
    {
        Assert.EndsWith("level menu", Example.Play("key Escape"));
    }

    [Fact]
    public void VictoryAfterTheWaveThenTheNextLevel()
    {
        // The next level loads between 74.9 s and 75.2 s.
        Assert.Contains("pause victory | level 1", Example.Play("wait 60.1"));
        Assert.EndsWith("level 1", Example.Play("wait 14.8"));
        Assert.EndsWith("level 2", Example.Play("wait 0.3"));
    }

    [Fact]
    public void ManagerSavesTheLevelNumber()
    {
        Assert.Equal(1, PlayerPrefs.GetInt("NIVEL"));
    }

    [Fact]
    public void SpinnerTurns()
    {
        Example.Play("wait 0.1");
        // 0.1 s is five frames, so the expected 100 degrees is 20 a frame.
        Assert.Equal(100, GameObject.Find("Spinner").transform.localRotation.eulerAngles.z, 0.01f);
    }

    /// <summary>
    /// A behaviour used only by this test: it records the order in which broadcasts to _Buttons
    /// call it.
    /// </summary>
    private class Buttons : MonoBehaviour
    {
        public string last = "";
        public void DisableButtons() => last += "Disable ";
        public void EnableButtons() => last += "Enable ";
    }

    [Fact]
    public void BuyButtons()
    {
        Buttons buttons = GameObject.Find("_Buttons").AddComponent<Buttons>();
        // OnMouseDown runs before the frame's Step, so an object that the click adds to the scene,
        // such as the store's answer, updates within that same Step.
        Example.Play("click buyMachinegun");
        Assert.Equal("Disable Enable ", buttons.last);
        Assert.Equal(1, PlayerPrefs.GetInt("ARMA"));
        GameObject kept = GameObject.Find("buyMachinegun");
        // The object from before the menu comes first in Scene.objects, so Find returns it ahead
        // of the one the new Build makes.
        Example.Play("key Escape");
        Example.Build(3);
        Example.Play("wait 0.02");
        Assert.Same(kept, GameObject.Find("buyMachinegun"));

        kept.GetComponent<buyMachinegun>().purchaseSuccess(1);
        Assert.Equal("0", Application.loadedLevelName);
        Assert.True(StoreControl.noads);
        Example.Build(3);
        Assert.StartsWith("bullets 30 | killed 0 | health 22 | shows: machinegun ", Example.Play("wait 0.02"));
        Assert.Null(GameObject.Find("buyMachinegun"));
        Assert.Equal(1, PlayerPrefs.GetInt("buymachinegun"));
    }

    [Fact]
    public void RestorePurchases()
    {
        Example.Play("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("ARMA"));
        // One restored product is enough for the test to expect the machine gun after the rebuild.
        GameObject.Find("RetryBuyMachinegun").GetComponent<RetryBuyMachinegun>().restoreSuccess(new[] { new StoreProduct() });
        Assert.Equal("0", Application.loadedLevelName);
        Example.Build(3);
        Assert.Contains("shows: machinegun ", Example.Play("wait 0.02"));
        Assert.Null(GameObject.Find("RetryBuyMachinegun"));
    }
}
