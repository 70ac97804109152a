/*
 * Runs a touch-driven shooting scene. It picks the muzzle-flash objects from the saved quality
 * level and the weapon from the saved weapon number, then reads the first touch each frame to
 * pause, fire or reload. A shot casts a ray from the main camera through the touch point, turns
 * and briefly shows that weapon's flash, and passes any hit within 100 units to Hit, which acts on
 * the collider's tag. The coroutines share the ammo count and the reloading, cooldown and
 * empty-click flags that gate what Update may start. Once the spawner object is destroyed, Win
 * shows a notice and loads the next scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BR_Control : MonoBehaviour
{
	//Recursos de disparo
	public GameObject muzzleFlashPistolLOW;

	public GameObject muzzleFlashPistolMED;

	public GameObject muzzleFlashPistolHIGH;

	/// <summary>
	/// Set in Awake to the LOW, MED or HIGH variant; Start uses it, so CALIDAD must be 1, 2 or 3 or
	/// it stays unassigned.
	/// </summary>
	private GameObject muzzleFlashPistol;

	public AudioClip soundPistol;

	public AudioClip soundPistolReload;

	public GameObject muzzleFlashMetralletaLOW;

	public GameObject muzzleFlashMetralletaMED;

	public GameObject muzzleFlashMetralletaHIGH;

	private GameObject muzzleFlashMetralleta;

	public AudioClip soundMetralleta;

	public AudioClip soundMetralletaReload;

	public AudioClip soundMetralletaSinBalas;

	public GameObject muzzleFlashEscopetaLOW;

	public GameObject muzzleFlashEscopetaMED;

	public GameObject muzzleFlashEscopetaHIGH;

	private GameObject muzzleFlashEscopeta;

	public AudioClip soundEscopeta;

	public AudioClip soundEscopetaReload;

	private Touch touch;

	public GameObject explosion;

	//Perdida de vida
	public GameObject zombi;

	public AudioClip tumbaAudio1;

	public AudioClip tumbaAudio2;

	/// <summary>
	/// Random pick, 0 or 1, choosing which of the two grave clips plays.
	/// </summary>
	private int nTumbaAudio;

	//Cambiar de arma
	public GUITexture GUIPistol;

	public GUITexture GUIMachineGun;

	public GUITexture GUIShotGun;

	public GUIText GUITextBalas;

	public GUIText GUIKilled;

	/// <summary>
	/// True during the 0.15 second gap after each machine-gun shot, so a held finger fires at most
	/// once per gap.
	/// </summary>
	private bool pausaMachineGun;

	/// <summary>
	/// Weapon number read from ARMA: 1 pistol, 2 machine gun, 3 shotgun.
	/// </summary>
	private int arma;

	private Ray ray;
	//Balas
	public int numPistolBullets;

	public int numMachineGunBullets;

	public int numShotGunBullets;

	/// <summary>
	/// Rounds left in the current weapon; set from the matching num*Bullets field in Start and
	/// Reload.
	/// </summary>
	private int balas;

	/// <summary>
	/// While true, Update starts no shots and no further reloads.
	/// </summary>
	private bool recargando;

	private bool sonandoSinBalas;
	//Pausa
	public GUITexture GUIButtonPause;

	public GameObject GamePausedGO;

	public GUITexture GUIButtonUnPause;
	//Boton para la victoria
	public GUITexture GUIEndSpawn;

	public GameObject SpawnerGO;

	private bool pause;
	//Timer
	public GameObject ReadyGO;
	//Tumba
	private int disparoTumba;

	/// <summary>
	/// Spawned next to a "TumbaCercana" object once disparoTumba, counting hits on such objects,
	/// passes 5.
	/// </summary>
	public GameObject zombiTumba;

	/// <summary>
	/// Static, so every instance shares it; Start resets it to zero and Update copies it to
	/// GUIKilled each frame.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public static int killed;

	//Inicial
	public virtual void Awake()
	{
		if (PlayerPrefs.GetInt("CALIDAD") == 1) {
			muzzleFlashPistol = muzzleFlashPistolLOW;
			muzzleFlashMetralleta = muzzleFlashMetralletaLOW;
			muzzleFlashEscopeta = muzzleFlashEscopetaLOW;
		}
		else if (PlayerPrefs.GetInt("CALIDAD") == 2) {
			muzzleFlashPistol = muzzleFlashPistolMED;
			muzzleFlashMetralleta = muzzleFlashMetralletaMED;
			muzzleFlashEscopeta = muzzleFlashEscopetaMED;
		}
		else if (PlayerPrefs.GetInt("CALIDAD") == 3) {
			muzzleFlashPistol = muzzleFlashPistolHIGH;
			muzzleFlashMetralleta = muzzleFlashMetralletaHIGH;
			muzzleFlashEscopeta = muzzleFlashEscopetaHIGH;
		}
		// Start reads ARMA again to set the HUD icon and the starting ammo.
		arma = PlayerPrefs.GetInt("ARMA");
	}

	public virtual void Start()
	{
		killed = 0;
		// Flashes stay hidden until a shot turns one on.
		muzzleFlashPistol.SetActive(false);
		muzzleFlashMetralleta.SetActive(false);
		muzzleFlashEscopeta.SetActive(false);
		if (PlayerPrefs.GetInt("ARMA") == 1) {
			GUIPistol.gameObject.SetActive(true);
			GUIMachineGun.gameObject.SetActive(false);
			GUIShotGun.gameObject.SetActive(false);
			balas = numPistolBullets;
		}
		else if (PlayerPrefs.GetInt("ARMA") == 2) {
			GUIPistol.gameObject.SetActive(false);
			GUIMachineGun.gameObject.SetActive(true);
			GUIShotGun.gameObject.SetActive(false);
			balas = numMachineGunBullets;
		}
		else if (PlayerPrefs.GetInt("ARMA") == 3) {
			GUIPistol.gameObject.SetActive(false);
			GUIMachineGun.gameObject.SetActive(false);
			GUIShotGun.gameObject.SetActive(true);
			balas = numShotGunBullets;
		}
		GUITextBalas.guiText.text = balas.ToString();
		GamePausedGO.SetActive(false);
		// The unpause button may be absent, so it is checked for null here and in Update.
		if (GUIButtonUnPause != null)
			GUIButtonUnPause.gameObject.SetActive(false);
		GUIEndSpawn.gameObject.SetActive(false);
	}

	//Comprobar los inputs y si se ha ganado
	public virtual void Update()
	{
		if (Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("menu");
		// A destroyed object compares equal to null in Unity, so this fires once the spawner is
		// gone.
		if (SpawnerGO == null)
			StartCoroutine(Win());
		if (Input.touchCount > 0) {
			touch = Input.GetTouch(0);
			if (touch.phase==TouchPhase.Began && GUIButtonPause.HitTest(touch.position))
				PauseGame();
		}
		if (GUIButtonUnPause != null && Input.touchCount > 0) {
			touch = Input.GetTouch(0);
			if (touch.phase==TouchPhase.Began && GUIButtonUnPause.HitTest(touch.position))
				UnPauseGame();
		}
		GUIKilled.guiText.text = killed.ToString();
		// Input only fires after the ready object has been destroyed and while neither paused nor
		// reloading.
		if (!recargando && !pause && ReadyGO == null) {
			if (arma == 1) {
				if (Input.touchCount > 0) {
					touch = Input.GetTouch(0);
					if (touch.phase==TouchPhase.Began && balas > 0)
						StartCoroutine(Fire(touch.position,1));
				}
				// Reload starts as soon as the count hits zero, with no touch needed.
				if (balas < 1)
					StartCoroutine(Reload(arma));
			}
			else if (arma == 2) {
				if (Input.touchCount > 0) {
					touch = Input.GetTouch(0);
					// The machine gun shows its flash on touch down, hides it on release, and
					// shoots while the finger is held still or moving.
					if (touch.phase==TouchPhase.Began && balas > 0)
						muzzleFlashMetralleta.SetActive(true);
					if (touch.phase==TouchPhase.Began && balas < 1)
						StartCoroutine(Reload(arma));
					if (touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled)
						muzzleFlashMetralleta.SetActive(false);
					if (touch.phase==TouchPhase.Stationary || touch.phase==TouchPhase.Moved)
						if (!pausaMachineGun) {
							ray = Camera.main.ScreenPointToRay(touch.position);
							// Horizontal ray direction becomes a yaw so the flash leans toward the
							// touch; direction.x 0.3 gives y = -30 degrees.
							float angulo = -ray.direction.x * 100;
							Quaternion rotacion = muzzleFlashMetralleta.transform.localRotation;
							Vector3 euler = rotacion.eulerAngles;
							euler.y = angulo;
							rotacion.eulerAngles = euler;
							muzzleFlashMetralleta.transform.localRotation = rotacion;
							// When empty while held, the flash is hidden and the click sound
							// plays; a reload only starts on a new touch down with no rounds.
							if (balas > 0)
								StartCoroutine(FireMachineGun(ray)); else {
									muzzleFlashMetralleta.SetActive(false);
									if (!sonandoSinBalas)
										StartCoroutine(SonidoSinBalas());
								}
						}
				}
			}
			else if (arma == 3) {
				if (Input.touchCount > 0) {
					touch = Input.GetTouch(0);
					if (touch.phase==TouchPhase.Began && balas > 0)
						StartCoroutine(Fire(touch.position,3));
				}
				if (balas < 1)
					StartCoroutine(Reload(arma));
			}
		}
	}

	public virtual IEnumerator Fire(Vector3 screenPos, int tipo)
	{
		// The round is spent before the ray is cast; Update only starts this with balas above
		// zero.
		balas--;
		GUITextBalas.guiText.text = balas.ToString();
		ray = Camera.main.ScreenPointToRay(screenPos);
		if (tipo == 1) {
			audio.PlayOneShot(soundPistol);
			float angulo = -ray.direction.x * 100;
			Quaternion rotacion = muzzleFlashPistol.transform.localRotation;
			Vector3 euler = rotacion.eulerAngles;
			euler.y = angulo;
			rotacion.eulerAngles = euler;
			muzzleFlashPistol.transform.localRotation = rotacion;
			muzzleFlashPistol.SetActive(true);
		}
		else {
			audio.PlayOneShot(soundEscopeta);
			float angulo = -ray.direction.x * 100;
			Quaternion rotacion = muzzleFlashEscopeta.transform.localRotation;
			Vector3 euler = rotacion.eulerAngles;
			euler.y = angulo;
			rotacion.eulerAngles = euler;
			muzzleFlashEscopeta.transform.localRotation = rotacion;
			muzzleFlashEscopeta.SetActive(true);
		}
		RaycastHit hit = new RaycastHit();
		// Only the first collider within 100 units is passed to Hit.
		if (Physics.Raycast(ray, out hit, 100))
			Hit(hit);
		// WaitForSeconds uses scaled time, so a pause keeps the flash visible until unpaused.
		yield return new WaitForSeconds(0.05f);
		if (tipo == 1)
			muzzleFlashPistol.SetActive(false); else
				muzzleFlashEscopeta.SetActive(false);
	}

	public virtual IEnumerator FireMachineGun(Ray ray)
	{
		balas--;
		GUITextBalas.guiText.text = balas.ToString();
		pausaMachineGun = true;
		audio.PlayOneShot(soundMetralleta);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 100))
			Hit(hit);
		yield return new WaitForSeconds(0.15f);
		pausaMachineGun = false;
	}

	public virtual void Hit(RaycastHit hit)
	{
		// Tags pick the reaction; enemy tags expect the matching bot component on the hit
		// collider.
		if (hit.collider.tag=="Enemy") {
			BR_Bot bot = (BR_Bot)hit.collider.GetComponent(typeof(BR_Bot));
			bot.Hit();
		}
		if (hit.collider.tag=="EnemyAttack") {
			BR_BotAttack botAttack = (BR_BotAttack)hit.collider.GetComponent(typeof(BR_BotAttack));
			botAttack.Hit();
		}
		if (hit.collider.tag=="Finish") {
			// The integer Random.Range excludes its maximum, so the result is 0 or 1.
			nTumbaAudio = Random.Range(0, 2);
			if (nTumbaAudio == 0)
				hit.transform.audio.PlayOneShot(tumbaAudio1); else
				hit.transform.audio.PlayOneShot(tumbaAudio2);
			// The explosion appears one unit above the hit object's origin.
			Object.Instantiate(explosion, hit.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
		}
		if (hit.collider.tag=="TumbaCercana") {
			nTumbaAudio = Random.Range(0, 2);
			if (nTumbaAudio == 0)
				hit.transform.audio.PlayOneShot(tumbaAudio1); else
				hit.transform.audio.PlayOneShot(tumbaAudio2);
			Object.Instantiate(explosion, hit.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
			disparoTumba++;
			// The count goes 1 through 6; on the sixth hit it exceeds 5, resets to 0, and a zombie
			// spawns one unit ahead on z.
			if (disparoTumba > 5) {
				disparoTumba = 0;
				Object.Instantiate(zombiTumba, hit.transform.position + new Vector3(0, 0, 1), hit.transform.rotation);
			}
		}
	}

	public virtual IEnumerator Reload(int arma)
	{
		// Pistol and shotgun refill at once and then wait out the reload clip; the machine gun
		// refills only after the wait. Firing stays blocked either way.
		recargando = true;
		if (arma == 1) {
			audio.PlayOneShot(soundPistolReload);
			balas = numPistolBullets;
			yield return new WaitForSeconds(soundPistolReload.length);
		}
		else if (arma == 2) {
			audio.PlayOneShot(soundMetralletaReload);
			yield return new WaitForSeconds(soundMetralletaReload.length);
			balas = numMachineGunBullets;
		}
		else if (arma == 3) {
			audio.PlayOneShot(soundEscopetaReload);
			balas = numShotGunBullets;
			yield return new WaitForSeconds(soundEscopetaReload.length);
		}
		// The HUD updates only after the wait, so it shows zero during the reload.
		GUITextBalas.guiText.text = balas.ToString();
		recargando = false;
	}

	public virtual IEnumerator SonidoSinBalas()
	{
		// Keeps repeated held frames from stacking the empty click sound.
		sonandoSinBalas = true;
		audio.PlayOneShot(soundMetralletaSinBalas);
		yield return new WaitForSeconds(soundMetralletaSinBalas.length);
		sonandoSinBalas = false;
	}

	public virtual void PauseGame()
	{
		pause = true;
		GamePausedGO.SetActive(true);
		GUIButtonUnPause.gameObject.SetActive(true);
		GUIButtonPause.gameObject.SetActive(false);
		// A zero time scale freezes scaled-time coroutines and physics, but Update still runs, so
		// the unpause touch is still read.
		Time.timeScale = 0;
	}

	public virtual void UnPauseGame()
	{
		pause = false;
		GamePausedGO.SetActive(false);
		GUIButtonUnPause.gameObject.SetActive(false);
		GUIButtonPause.gameObject.SetActive(true);
		Time.timeScale = 1;
	}

	public virtual IEnumerator Win()
	{
		GUIEndSpawn.gameObject.SetActive(true);
		// Scaled time, so pausing also delays the level change.
		yield return new WaitForSeconds(15);
		// Loads the scene that follows the current one in the build order.
		Application.LoadLevel(Application.loadedLevel + 1);
	}

	public virtual void Main()
	{
	}
}
