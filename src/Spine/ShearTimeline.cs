/*
 * Animates one bone's shear as an offset added to its setup shear, using frames stored as time, x,
 * y triples. Before the first frame nothing changes, and after the last frame the final values
 * hold.
 */
namespace Spine {
	public class ShearTimeline : TranslateTimeline {
		public ShearTimeline (int frameCount) : base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				bone.shearX += (bone.data.shearX + frames[frames.Length - 2] - bone.shearX) * alpha;
				bone.shearY += (bone.data.shearY + frames[frames.Length - 1] - bone.shearY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frameIndex - 2];
			float prevY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
			// frameIndex / 3 is the next frame's number, so subtracting 1 passes the previous
			// frame's number, whose curve shapes this segment.
			percent = GetCurvePercent(frameIndex / 3 - 1, percent);

			bone.shearX += (bone.data.shearX + (prevX + (frames[frameIndex + 1] - prevX) * percent) - bone.shearX) * alpha;
			bone.shearY += (bone.data.shearY + (prevY + (frames[frameIndex + 2] - prevY) * percent) - bone.shearY) * alpha;
		}
	}
}
