// Stand-in for Boo's runtime (Boo.Lang.Runtime), which no registry here serves: the one member that the
// converted UnityScript calls.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static bool EqualityOperator(object lhs, object rhs) => Equals(lhs, rhs);
    }
}
