using System;

namespace PrireMex.Data
{
	public class QuickSendListItemData : BaseData
	{
		//for the UI to display
		public string Name = "Data";
		//this could be a standard, NCD or a binary control
		public BaseData ControlData = new StandardQuickSendControlData();

		public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// ControlData.Copy is called directly, so ControlData must not be null when copying.
		/// </summary>
		public override BaseData Copy()
		{
			return new QuickSendListItemData(){Name = Name,
												  ControlData = ControlData.Copy()};
		}
	}
}
