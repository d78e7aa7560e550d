/*
 * A struct key that names a measured value by fetus index, worksheet mode name, value id and unit
 * id. The struct's default equality compares all four fields. The two static comparers match more
 * loosely: NoUnitComparer ignores UnitId, and ModeValueComparer also ignores FetusIndex. For
 * example, two keys that differ only in UnitId are equal under NoUnitComparer but not under
 * default equality. Each hash combines only the fields its Equals compares, multiplying by 397 and
 * XORing, and counts a null string as 0, so keys that compare equal always hash alike.
 */
using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Models
{
    public struct MeasureTagMatchInfo
    {
        public static IEqualityComparer<MeasureTagMatchInfo> NoUnitComparer { get; } = new NoUnitEqualityComparer();

        public static IEqualityComparer<MeasureTagMatchInfo> ModeValueComparer { get; } = new ModeValueEqualityComparer();

        public int FetusIndex;

        public string WorkshetModeName;

        public string ValueId;

        public string UnitId;

        private sealed class NoUnitEqualityComparer : IEqualityComparer<MeasureTagMatchInfo>
        {
            public bool Equals(MeasureTagMatchInfo x, MeasureTagMatchInfo y)
            {
                return x.FetusIndex == y.FetusIndex
                    && x.WorkshetModeName == y.WorkshetModeName
                    && x.ValueId == y.ValueId;
            }

            public int GetHashCode(MeasureTagMatchInfo obj)
            {
                return ((((obj.FetusIndex*397) ^ (obj.WorkshetModeName != null ? obj.WorkshetModeName.GetHashCode() : 0))*397) ^ (obj.ValueId != null ? obj.ValueId.GetHashCode() : 0));
            }
        }

        private sealed class ModeValueEqualityComparer : IEqualityComparer<MeasureTagMatchInfo>
        {
            public bool Equals(MeasureTagMatchInfo x, MeasureTagMatchInfo y)
            {
                return x.WorkshetModeName == y.WorkshetModeName && x.ValueId == y.ValueId;
            }

            public int GetHashCode(MeasureTagMatchInfo obj)
            {
                return (((obj.WorkshetModeName != null ? obj.WorkshetModeName.GetHashCode() : 0) * 397) ^ (obj.ValueId != null ? obj.ValueId.GetHashCode() : 0));
            }
        }
    }
}
