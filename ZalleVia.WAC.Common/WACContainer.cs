using Unity;

namespace ZalleVia.WAC.Common
{
    /// <summary>
    /// The program's one container. What it resolves must be registered before the first Resolve.
    /// </summary>
    public static class WACContainer
    {
        public static readonly IUnityContainer Instance = new UnityContainer();
    }
}
