/*
 * Groups the names of the animations a character can play, with arrays for sets of interchangeable
 * variants.
 */
namespace App4.Core
{
    /// <summary>
    /// As a struct, an instance left unset has every string and array field null.
    /// </summary>
    public struct CharacterAnimationNames
    {
        public string Still;

        public string Idle;
        /// <summary>
        /// Variants that can be played in place of the single Idle animation.
        /// </summary>
        public string[] AlternateIdles;
        /// <summary>
        /// Several possible reactions, so a tap can pick among them.
        /// </summary>
        public string[] TapReactions;

        public string WalkLeft;
        public string WalkRight;
        public string WalkUp;
        public string WalkDown;

        public string Wave;

        public string WobbleStart;
        public string WobbleLoop;
        public string WobbleEnd;

        public string ChairStart;
        public string ChairLoop;

        public string StretchStart;
        public string StretchLoop;
        public string StretchEnd;

        public string AhhStart;
        public string AhhLoop;
        public string AhhEnd;

        public string Thermometer;

        public string BloodPressureStart;
        public string BloodPressureLoop;
        public string BloodPressureEnd;

        public string Skeleton;
        public string Happy;
        public string Poke;
        public string MexicanWave;
    }
}
