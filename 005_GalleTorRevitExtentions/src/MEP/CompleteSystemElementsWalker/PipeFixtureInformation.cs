/*
 * Plain data holder pairing the integer SK with a growing list of integer ids.
 */
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.MEP.CompleteSystemElementsWalker
{
    public class PipeFixtureInformation
    {
        public int SK;                                          
        public List<int> FixturIdList;                          

        public PipeFixtureInformation()
        {
            SK = 0;
            // Empty, not null, so ids can be added at once.
            FixturIdList = new List<int>();
        }
    }
}
