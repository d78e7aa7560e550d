/*
 * Describes one node of a custom tag hierarchy, with nodes of the same type under Children forming
 * the tree.
 */
using System;
using System.Collections.Generic;
using Alsaren.vCloud.Report.Interfaces;
namespace Alsaren.vCloud.Report.Models {
    public class CustomTagTree {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public CustomTagEnumeration LabelType { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<CustomTagTree> Children { get; set; }
        public DateTime CreateTime { get; set; }
        public bool IsShow { get; set; }
    }
}
