/*
 * Defines the kinds of value an element can carry and a contract for reading, writing, observing
 * and cloning that value. The value is passed as object, and ValueType reports which kind it is.
 */
using System;
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(Namespace = "")]
    public enum ValueType
    {
        /// <summary>
        /// Only String has an explicit number (0); the rest follow implicitly, so inserting a
        /// member shifts the numbers of those after it.
        /// </summary>
        [EnumMember]
        String = 0,
        [EnumMember]
        Integer,
        [EnumMember]
        Float,
        [EnumMember]
        Datetime,
        [EnumMember]
        FileImage,
        [EnumMember]
        BufferImage,
        [EnumMember]
        ImageList,
        [EnumMember]
        StringList,
        [EnumMember]
        CommentString,
        [EnumMember]
        CommentStringList,
    }
    public interface IElementValue
    {
        event EventHandler ValueChanged;

        ValueType ValueType { get; }

        /// <summary>
        /// 获取元素的值
        /// </summary>
        object GetValue();

        /// <summary>
        /// 设置元素的值
        /// </summary>
        void SetValue(object value);
        /// <summary>
        /// Takes a string, while SetValue takes any object.
        /// </summary>
        void SetValueWithValueChanged(string value);
        /// <summary>
        /// 克隆一个新的对象
        /// </summary>
        IElementValue Clone();
    }
}
