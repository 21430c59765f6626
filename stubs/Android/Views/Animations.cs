// Stand-in for Android.Views.Animations: animations a view is given (this device draws no frames).
using System;

namespace Android.Views.Animations
{
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

    public interface IInterpolator { }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator { }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2 + 0.5);
    }

    public class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;

        public long Duration { get; set; }
        public IInterpolator Interpolator { get; set; }
        public int RepeatCount { get; set; }
    }

    public class RotateAnimation : Animation
    {
        /// <summary>
        /// Here all arguments are ignored, while Android's RotateAnimation keeps them in order to
        /// rotate the view.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }
}
