// Stand-in for Lean Touch (namespace Lean.Touch): a LeanTouch behaviour in the scene raises
// OnFingerTap in its Update when the host taps the screen.
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger { }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerTap;

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnFingerTap?.Invoke(new LeanFinger());
            }
        }
    }
}
