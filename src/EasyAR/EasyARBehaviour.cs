/*
 * Starts the EasyAR engine once with the Key set in the inspector, and sends engine exceptions to
 * the Unity error log. It also forwards application pause, resume and quit to the engine.
 */
using UnityEngine;

namespace EasyAR
{
    public class EasyARBehaviour : MonoBehaviour
    {
        [TextArea(1, 10)]
        public string Key;

        bool initialized;
        protected virtual void Awake()
        {
            Initialize();
        }

        protected virtual void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Engine.Pause();
            }
            else
            {
                Engine.Resume();
            }
        }

        protected virtual void OnApplicationQuit()
        {
            Engine.OnApplicationQuit();
        }

        public void Initialize()
        {
            // This guard means a second call, from Awake or elsewhere, neither subscribes
            // HandleException twice nor builds the AR setup again.
            if (initialized) { return; }
            initialized = true;
            Engine.ExceptionEvent += HandleException;
            ARBuilder.Instance.InitializeEasyAR(Key);
            if (!ARBuilder.Instance.EasyBuild())
            {
                Debug.LogError("fail to build AR");
            }
        }

        void HandleException(string message)
        {
            Debug.LogError(message);
        }
    }
}
