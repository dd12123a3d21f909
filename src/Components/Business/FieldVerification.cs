/*
 * Plain string property holders: one pairs a function name with a field type and value, the other
 * a result, property and message.
 */
namespace GalvaRio.ContentManager.Components.Business
{
    public class VerifyObject
    {
        public string FunctionName { get; set; }
        public string FieldType { get; set; }
        public string FieldValue { get; set; }
    }
    public class VerifyResults
    {
        public string VerifyResult { get; set; }
        public string VerifyProperty { get; set; }
        public string VerifyMsg { get; set; }
    }
}
