/*
 * Holds a standard quick send control's clear, list, carriage return and checksum flags, its rate
 * and its payload. Copy copies each of these, the payload through CommonData.Copy; GetItemStrings
 * always throws.
 */
using System;

namespace PrireMex.Data
{
	public class StandardQuickSendControlData : BaseData
	{
		public bool Clear = false;
		public bool AddToList = false;
		public bool AddCR = false;
		public bool CheckSum = false;
		public int Rate = 1;

		public CommonData CommonData = new CommonData();

		public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override BaseData Copy()
		{
			return new StandardQuickSendControlData(){Clear = Clear,
														  AddCR = AddCR,
														  AddToList = AddToList,
														  CheckSum = CheckSum,
														  Rate = Rate,
														  CommonData = (CommonData)CommonData.Copy()};
		}
	}
}
