// Stand-in for Unity's modules UnityEngine.Events (UnityAction, UnityEvent), UnityEngine.UI
// (Button), UnityEngine.SceneManagement (the scene and its sceneLoaded event, raised by
// Host.SceneLoaded) and UnityEngine.Video, whose namespace alone the scripts name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// This stub's Button never invokes onClick by itself, unlike Unity's, which invokes it
        /// when the button is clicked.
        /// </summary>
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public void GetRootGameObjects(List<GameObject> rootGameObjects) =>
            rootGameObjects.AddRange(Host.objects.Where(o => o.transform.parent == null));
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene();

        internal static void RaiseSceneLoaded() => sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);

        internal static void Clear() => sceneLoaded = null;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
