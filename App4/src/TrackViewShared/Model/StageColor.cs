/*
 * Pairs a stage colour's display name with its colour code string.
 */
namespace App4.TrackViewShared.Model
{
    public class StageColor
    {
        public string StageColorName { get; set; }
        public string StageColorCode { get; set; }
    }
}
