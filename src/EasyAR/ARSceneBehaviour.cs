/*
 * Scene behaviour that takes everything from ARSceneBaseBehaviour and adds no members.
 */
using UnityEngine;

namespace EasyAR
{
    public class ARSceneBehaviour : ARSceneBaseBehaviour
    {
    }
}
