/*
 * Pairs a solved piece group with its score and exposes the group's average board X and Y, which
 * are read from the group on each access.
 */
namespace Pelrabex
{
    public class SolvedGroupInfo
    {
        public SolvedGroupInfo(PieceGroup group, int score)
        {
            Group = group;
            Score = score;
        }

        public int GroupBoardX
        {
            get { return Group.AverageBoardX; }
        }

        public int GroupBoardY
        {
            get { return Group.AverageBoardY; }
        }

        public PieceGroup Group
        {
            get;
            private set;
        }

        public int Score
        {
            get;
            private set;
        }
    }
}
