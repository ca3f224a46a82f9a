// Stand-in for the Spine Unity runtime (Spine.Unity): the component holding a skeleton.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        [NonSerialized]
        public Skeleton skeleton = new Skeleton();
    }
}
