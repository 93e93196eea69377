/*
 * Holds an NCD quick send control's list flag, API mode flag, rate and payload. Copy passes the
 * payload through CommonData.Copy, and GetItemStrings always throws.
 */
using System;

namespace PrireMex.Data
{
	public class NCDQuickSendControlData : BaseData
	{
		public bool AddToList = false;
		public bool ApiMode = false;
		public int Rate = 1;

		public CommonData CommonData = new CommonData();

		public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override BaseData Copy()
		{
			return new NCDQuickSendControlData(){AddToList = AddToList,
													ApiMode = ApiMode,
													Rate = Rate,
													CommonData = (CommonData)CommonData.Copy()};
		}
	}

}
