/*
 * Queues one frame list per completed transmission. DequeueData removes the oldest list and joins
 * its frames' Data in arrival order; on an empty queue it throws, as Queue.Dequeue does.
 */
using System.Collections.Generic;


namespace Protocol
{
    public class ASTMDataQueue : Queue<List<ASTMDataFrame>>
    {
        public string DequeueData()
        {
            List<ASTMDataFrame> dataFrames = this.Dequeue();
            
            string data = "";
            
            foreach (ASTMDataFrame df in dataFrames)
            {
                data += df.Data;
            }
            
            return data;
        }
    }
}
