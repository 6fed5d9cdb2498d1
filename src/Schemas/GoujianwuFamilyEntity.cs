/*
 * The extensible storage schema kept on families and their types: the user who loaded it, the
 * library content it came from and the time it was last used.
 */
using Braletor.Goujianwu.Revit.Plugin.Attributes;

namespace Braletor.Goujianwu.Revit.Plugin.Schemas
{
    [GoujianwuSchema("7C394723-9424-44E5-BF49-1482C0B7F684")]
    public class GoujianwuFamilyEntity
    {
        public const string UserIdFieldName = "UserId";
        public const string RfaIdFieldName = "RfaId";
        public const string LastUseTimeFieldName = "LastUseTime";

        [GoujianwuEntity(FieldName = UserIdFieldName, DataType = typeof(string))]
        public string UserId { get; set; }

        [GoujianwuEntity(FieldName = RfaIdFieldName, DataType = typeof(string))]
        public string RfaId { get; set; }

        [GoujianwuEntity(FieldName = LastUseTimeFieldName, DataType = typeof(string))]
        public string LastUseTime { get; set; }
    }
}
