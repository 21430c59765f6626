namespace App4.Screens
{
    /// <summary>
    /// Mutable pair of ids, both zero until assigned.
    /// </summary>
    public class MenuStage
    {
        /// <summary>
        /// A long, unlike the int MenuStageId.
        /// </summary>
        public long StageId { get; set; }
        public int MenuStageId { get; set; }
        
    }
}
