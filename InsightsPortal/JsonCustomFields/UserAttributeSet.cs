/*
 * Holds a type, an object type and three optional attribute ids for one set; Index is fixed by the
 * constructor and cannot be reassigned from outside.
 */
namespace InsightsPortal.JsonCustomFields
{
    public class UserAttributeSet
    {
        public UserAttributeSet(long index)
        {
            Index = index;
        }

        public string Type { get; set; }
        public long? LabelAttributeId { get; set; }
        public long? VisibilityAttributeId { get; set; }
        public long? SqlAttributeId { get; set; }
        public long Index { get; private set; }
        public string ObjectType { get; set; }
    }
}
