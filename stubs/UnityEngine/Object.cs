// Stand-in of Unity's engine (UnityEngine): objects and components.
namespace UnityEngine { class _P {} }
namespace UnityEngine.UI { class _P {} }
namespace UnityEngine.EventSystems { class _P {} }
namespace UnityEngine.SceneManagement { class _P {} }
