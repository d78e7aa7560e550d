using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Utilities;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
	/*
	 * Text, Chart and line is called WordElement, which is opposed with BlockElement.
	 * This can be found in this paper http://www.w3.org/TR/CSS21/visuren.html#block-and-inline-layout-in-normal-flow
	 */ 
	public abstract class InlineElement : Element, IInLineElemnt
	{
		/// <summary>
		/// Inline elements only pass the parent to Element; they add no state of their own.
		/// </summary>
		protected InlineElement(IElement parent) : base(parent) { }
	}
}
