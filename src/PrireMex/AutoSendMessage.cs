using System;
using PrireMex.Data;

namespace PrireMex
{
    // 自动发送的时候送往自动发送线程的信息
    public struct AutoSendMessage
    {
        public bool IsPaused;           // 当前是否处于暂停
        public DateTime Current;        //　当前进入子线程步骤　确定能否进行　下一步
        public emActionEventType Action;
        public TimeInfo TimeInfo;       // 时间信息
        public bool HasReceiveData;     // 是否在接收线程中 接收到数据
        /// <summary>
        /// Compared by receive events only while HasReceiveData is set.
        /// </summary>
        public CommonData data;
    }
}
