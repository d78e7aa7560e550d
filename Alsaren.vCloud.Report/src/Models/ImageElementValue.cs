/*
 * Shared base for image values, which ties ElementValue<T> to IImageElementValue so that
 * byte-array and file image values can be held in the same image lists.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]        
    public abstract class ImageElementValue<T> : ElementValue<T>, IImageElementValue
    {
        protected ImageElementValue(T value)
            : base(value)
        {
        }
    }
}
