/*
 * Rebuilds animation data from compiled content. The reader takes a clip count, then for each clip
 * a keyframe count and that many records of tick count, bone index and matrix. These become
 * Keyframe objects, grouped by AnimationClip inside one AnimatedModelData.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace AnimationModelContentWin
{
    public class AnimatedModelData
    {
        public List<AnimationClip> Animations { get; set; }
    }

    public class AnimationClip
    {
        public List<Keyframe> Keyframes { get; set; }
    }

    public class Keyframe
    {
        public Keyframe(TimeSpan time, int bone, Matrix transform)
        {
            Time = time;
            Bone = bone;
            Transform = transform;
        }

        /// <summary>
        /// Built from a raw tick count of 100 ns units, so 10,000,000 ticks is one second.
        /// </summary>
        public TimeSpan Time { get; private set; }
        public int Bone { get; private set; }
        public Matrix Transform { get; private set; }
    }

    // Reads the model Tag's AnimatedNodeData: per clip its keyframes, each time (ticks), bone index and transform.
    public class AnimatedModelDataReader : ContentTypeReader<AnimatedModelData>
    {
        protected override AnimatedModelData Read(ContentReader input, AnimatedModelData existingInstance)
        {
            AnimatedModelData data = new AnimatedModelData { Animations = new List<AnimationClip>() };
            // A stored count of zero or less gives no clips; counting down reads each count
            // exactly once.
            for (int clips = input.ReadInt32(); clips > 0; clips--)
            {
                AnimationClip clip = new AnimationClip { Keyframes = new List<Keyframe>() };
                // C# evaluates arguments left to right, so the Int64, Int32 and matrix are read
                // from the stream in the order written.
                for (int keys = input.ReadInt32(); keys > 0; keys--)
                    clip.Keyframes.Add(new Keyframe(new TimeSpan(input.ReadInt64()), input.ReadInt32(), input.ReadMatrix()));
                data.Animations.Add(clip);
            }
            return data;
        }
    }
}
