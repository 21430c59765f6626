/*
 * An empty class with no data, only a parameterless constructor.
 */
namespace TrackViewShared.Model
{
    public class TaskType
    {
        public TaskType()
        {

        }
    }
}
