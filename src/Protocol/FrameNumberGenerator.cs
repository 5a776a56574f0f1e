/*
 * Hands out frame numbers that cycle 1 to 7 and then 0, restarting at 1 on each Start.
 */
namespace Protocol
{
    public class FrameNumberGenerator
    {
        #region Attributes
        private int _number = -1;
        #endregion

        #region Methods
        public void Start()
        {
            _number = 1;
        }
        public void Stop()
        {
            _number = -1;
        }
        public int GetFrameNumber()
        {
            // Computed with post-increment then modulo: 1 through 7, then 8%8=0 and 9%8=1. Before
            // Start or after Stop it returns -1.
            return _number++ % 8;
        }
        public static int GetNextFrameNumber(int currentFrameNumber)
        {
            return currentFrameNumber == 7 ? 0 : (currentFrameNumber % 7) + 1;
        }
        #endregion
    }
}
