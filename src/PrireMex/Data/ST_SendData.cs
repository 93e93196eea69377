using System;

namespace PrireMex.Data
{
    /// <summary>
    /// An item queued by a rule, with the time it is due: when it was made plus the rule's delay.
    /// </summary>
    public struct ST_SendData
    {
        public CommonData data;
        public DateTime time;

        public ST_SendData(CommonData data, int delayMs)
        {
            this.data = data;
            this.time = DateTime.Now.AddMilliseconds(delayMs);
        }
    }
}
