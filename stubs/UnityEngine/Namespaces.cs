// Stand-in for the Unity engine and the Drawing library: namespaces the game imports but whose types it does not use.
namespace UnityEngine.Events { internal static class Marker { } }
namespace UnityEngine.Assertions { internal static class Marker { } }
namespace Drawing { internal static class Marker { } }
