/*
 * An immutable reference item whose pipe-separated name is split into a final value name and the
 * path of segments before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsaren.vCloud.Report.Models
{
    public class ReferenceItem
    {
        public ReferenceItem(string name, string unit, string category, CustomizeCalculation calculation)
        {
            // An empty name or category is rejected with ArgumentNullException, just like null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException(nameof(category));
            }

            // For "A|B|C", ValueName is "C" and CreatorTree is ["A","B"]; in "C|B|C" the tree is
            // ["C","B"].
            var items = name.Split('|').ToList();
            // A name without a pipe becomes the whole ValueName, which leaves CreatorTree empty.
            ValueName = items.Last();
            items.RemoveAt(items.Count - 1);
            CreatorTree = items.AsReadOnly();
            Name = name;
            // Unit is not checked and may be null.
            Unit = unit;
            Category = category;
            Calculation = calculation;

        }
        public CustomizeCalculation Calculation { get; }

        public string Category { get; }

        public IReadOnlyList<string> CreatorTree { get; }

        public string Name { get; }


        public string Unit { get; }

        public string ValueName { get; }
    }
}
