/*
 * Identifies a grid cell by its starting row and column plus its spans, and can be serialised by
 * data contract and by Json.NET. Equality and hashing use all four fields, while ordering uses
 * only Row then Column.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// The slot a grid cell starts at and how many rows and columns it spans. Equal positions are
    /// equal keys; positions sort by row, then column.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [JsonObject]
    public class CellPostion : IEquatable<CellPostion>, IComparable<CellPostion>
    {
        [DataMember]
        public int Row { get; set; }

        [DataMember]
        public int Column { get; set; }

        [DataMember]
        public int RowSpan { get; set; }

        [DataMember]
        public int ColumnSpan { get; set; }

        public CellPostion(int row, int column, int rowSpan, int columnSpan)
        {
            Row = row;
            Column = column;
            RowSpan = rowSpan;
            ColumnSpan = columnSpan;
        }

        public CellPostion Clone()
        {
            return new CellPostion(Row, Column, RowSpan, ColumnSpan);
        }

        /// <summary>
        /// A null argument is never equal; for two non-null positions every field must match.
        /// </summary>
        public bool Equals(CellPostion other)
        {
            return !ReferenceEquals(other, null) && Row == other.Row && Column == other.Column &&
                   RowSpan == other.RowSpan && ColumnSpan == other.ColumnSpan;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CellPostion);
        }

        /// <summary>
        /// Setters are public, so a position used as a dictionary key must not be changed while
        /// stored, or its hash no longer matches its slot.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Row, Column, RowSpan, ColumnSpan);
        }

        /// <summary>
        /// Spans are ignored here: (1, 2, 1, 1) and (1, 2, 2, 1) compare as 0 yet are not Equal. A
        /// null argument throws when its Row is read.
        /// </summary>
        public int CompareTo(CellPostion other)
        {
            var row = Row.CompareTo(other.Row);
            return row != 0 ? row : Column.CompareTo(other.Column);
        }

        public static bool operator ==(CellPostion left, CellPostion right)
        {
            // Two nulls are equal; a null left side with a non-null right side is not.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(CellPostion left, CellPostion right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return $"({Row}, {Column}, {RowSpan}, {ColumnSpan})";
        }
    }
}
