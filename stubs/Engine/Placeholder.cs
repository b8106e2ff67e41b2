// Stand-in for the Unity engine and the plugins the scripts name: filled in by the build issue.
namespace UnityEngine { }
