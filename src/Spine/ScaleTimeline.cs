/*
 * Animates one bone's scale as a multiple of its setup scale, using frames stored as time, x, y
 * triples. The current scale moves toward the keyed value by alpha, where 1 replaces it and 0
 * leaves it unchanged.
 */
namespace Spine {
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount) : base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frameIndex - 2];
			float prevY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// frameIndex holds the next frame's time and frameIndex - 3 the previous one's. With
			// previous time 0, next time 2 and time 0.5, this gives 1 - (-1.5 / -2) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
			percent = GetCurvePercent(frameIndex / 3 - 1, percent);

			bone.scaleX += (bone.data.scaleX * (prevX + (frames[frameIndex + 1] - prevX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevY + (frames[frameIndex + 2] - prevY) * percent) - bone.scaleY) * alpha;
		}
	}
}
