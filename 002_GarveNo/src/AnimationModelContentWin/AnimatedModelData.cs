using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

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

        public TimeSpan Time { get; private set; }
        public int Bone { get; private set; }
        public Matrix Transform { get; private set; }
    }
}
