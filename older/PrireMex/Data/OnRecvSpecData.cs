/*
 * Decides whether a message counts as receiving one specific piece of data. It matches only when
 * the message reports received data whose Content equals SpecData's Content. It also renders a
 * label from the expected data's format and view string.
 */
namespace PrireMex.Data
{
    public class OnRecvSpecData : OnRecvEvent
    {
        public CommonData SpecData = new CommonData();

        public OnRecvSpecData()
        {
        }

        public OnRecvSpecData(CommonData data)
        {
            SpecData = data;
        }

        public override bool Match(AutoSendMessage msg)
        {
            bool isMatch = false;

            if (true == msg.HasReceiveData)
            {
                CommonData msgData = msg.data;

                if (msgData.Content == SpecData.Content)
                {
                    isMatch = true;
                }
            }

            // 如果能匹配数据的话，需要把msg.HasReceiveData 清除
            // 如果是管道的话，2次触发中间还是能有时间的，重置没有影响
            if (true == isMatch)
            {
                msg.HasReceiveData = false;
            }

            return isMatch;
        }

        public override string GetShowString()
        {
            string str = SpecData.GetViewString();

            // For example, format Hex with view string 01 02 yields the enum name Hex followed by
            // the quoted text "01 02".
            return "Receive Spec Data : " + SpecData.Format + "\"" + str + "\"";
        }
    }
}
