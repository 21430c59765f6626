/*
 * Pairs a display string with an integer id for one selectable option.
 */
namespace App4.AVLViewShared.Model
{
    public class Choice
    {
        public string ChoiceString { get; set; }

        public int Id { get; set; }
    }
}
