// Stand-in for the Spine runtime (Spine): skeleton pose data and the translate timeline the game's timelines extend.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                Array.Resize(ref Items, Count * 2);
            }
            Items[Count++] = item;
        }
    }

    public class Event
    {
    }

    public class BoneData
    {
        public float x, y, rotation, scaleX = 1, scaleY = 1, shearX, shearY;
    }

    public class Bone
    {
        public BoneData data;
        public float x, y, rotation, scaleX, scaleY, shearX, shearY;

        public Bone(BoneData data)
        {
            this.data = data;
            SetToSetupPose();
        }

        public void SetToSetupPose()
        {
            x = data.x;
            y = data.y;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
            shearX = data.shearX;
            shearY = data.shearY;
        }
    }

    public class SlotData
    {
        public float r = 1, g = 1, b = 1, a = 1;
    }

    public class Slot
    {
        public SlotData data;
        public float r, g, b, a;

        public Slot(SlotData data)
        {
            this.data = data;
            SetToSetupPose();
        }

        public void SetToSetupPose()
        {
            r = data.r;
            g = data.g;
            b = data.b;
            a = data.a;
        }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
        public ExposedList<Slot> slots = new ExposedList<Slot>();

        public void SetBonesToSetupPose()
        {
            for (int i = 0; i < bones.Count; i++)
            {
                bones.Items[i].SetToSetupPose();
            }
        }

        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots.Items[i].SetToSetupPose();
            }
        }
    }

    public class Animation
    {
        // Index of the first entry (every step-th value, from the second entry on) whose value is above target.
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 1;
            int high = values.Length / step - 1;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (values[middle * step] > target)
                {
                    high = middle;
                }
                else
                {
                    low = middle + 1;
                }
            }
            return low * step;
        }
    }

    public abstract class CurveTimeline
    {
        /// <summary>
        /// The frame count is ignored here; Spine's own constructor throws for a count below 1 and
        /// allocates the table of per-frame curves.
        /// </summary>
        protected CurveTimeline(int frameCount)
        {
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

        // Every curve here is linear.
        public float GetCurvePercent(int frameIndex, float percent)
        {
            // frameIndex goes unused, unlike Spine, which reads that frame's stored curve type and
            // returns the stepped or Bézier percent it gives.
            return Math.Clamp(percent, 0f, 1f);
        }
    }

    // Frames are (time, x, y) triples; the game's Scale and Shear timelines apply them.
    public abstract class TranslateTimeline : CurveTimeline
    {
        public int boneIndex;
        public float[] frames;

        public TranslateTimeline(int frameCount) : base(frameCount)
        {
            frames = new float[frameCount * 3];
        }
    }
}
