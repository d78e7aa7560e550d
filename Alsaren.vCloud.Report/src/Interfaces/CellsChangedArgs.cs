/*
 * Carries the cells added and removed in one change, each paired with its position. The sequences
 * are stored as given, with no copying or null checks.
 */
using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Interfaces
{
    public class CellsChangedArgs
    {
        public IEnumerable<KeyValuePair<CellPostion, ICell>> AddedCells { get; }
        public IEnumerable<KeyValuePair<CellPostion, ICell>> RemovedCells { get; }

        public CellsChangedArgs(IEnumerable<KeyValuePair<CellPostion, ICell>> addedCells, IEnumerable<KeyValuePair<CellPostion, ICell>> removedCells)
        {
            AddedCells = addedCells;
            RemovedCells = removedCells;
        }
    }
}
