/*
 * Generic base for a typed element value. The Value setter skips values that ValueEquals reports
 * as equal. It raises ValueChanged only on a real change. Subclasses supply the equality rule, the
 * conversion from an untyped object, and Clone.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public abstract class ElementValue<T> : IElementValue
    {
        private T _value;

        public event EventHandler ValueChanged;

        [DataMember]
        public T Value 
        {
            get { return this._value; }
            set
            {
                // 判斷值是否有變更
                if (this.ValueEquals(value))
                {
                    return;
                }
                
                this._value = value;
                
                // 判斷值有沒有被註冊
                if (this.ValueChanged != null)
                {
                    this.ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public ValueType ValueType { get; protected set; }

        protected ElementValue(T value)
        {
            // Goes through the setter, which calls the subclass ValueEquals against default(T). No
            // handler can be attached yet, so no event fires here.
            this.Value = value;
        }

        /// <summary>
        /// 取得值
        /// </summary>
        /// <returns>element value</returns>
        public object GetValue()
        {
            // Returns the boxed value; an empty nullable comes back as null.
            return this.Value;
        }

        /// <summary>
        /// 設定值
        /// </summary>
        /// <param name="value">value</param>
        public void SetValue(object value)
        {
            // Writes the field directly, so no equality check runs and ValueChanged is not raised.
            this._value = this.ConvertValue(value);
        }

        public void SetValueWithValueChanged(string value)
        {
            // Goes through the Value setter, so ValueChanged fires only when the converted text
            // differs from the current value.
            this.Value = this.ConvertValue(value);
        }

        /// <summary>
        /// 值改變方法
        /// </summary>
        /// <param name="value">新值</param>
        /// <returns>值與現值是否一樣</returns>
        protected abstract bool ValueEquals(T value);

        /// <summary>
        /// clone
        /// </summary>
        /// <returns>New ElementValue</returns>
        public abstract IElementValue Clone();
        
        /// <summary>
        /// 把vaule轉成類別的類型
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>type T</returns>
        protected abstract T ConvertValue(object value);
    }
}
