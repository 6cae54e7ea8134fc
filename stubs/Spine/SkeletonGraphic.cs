// Stand-in for Spine's UI skeleton renderer (Spine.Unity.SkeletonGraphic; runtime not here): the game only holds
// references to it, so it is a bare component.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour { }
}
