/*
 * A contract with one method, IsSection, through which an item reports whether it is a section.
 */
namespace TrackViewShared.Model
{
    public interface TaskItem
    {
        bool IsSection();
    }
}
