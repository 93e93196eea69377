/*
 * Keeps recently used link settings. QuickLinkData holds one LinkData, and QuickLinkListData keeps
 * up to ten of them, newest first, matching entries by their comment string.
 */
using System;
using System.Collections;

namespace PrireMex.Data
{
	/// <summary>
	/// Summary description for QuickLinkData.
	/// </summary>
	public class  QuickLinkData
	{
		LinkData mQuickLink;
		public LinkData QuickLink
		{
			get
			{
				return mQuickLink;
			}
			set
			{
				mQuickLink = value;
			}
		}

		public QuickLinkData()
		{
			mQuickLink = null;
		}

	}

	public class QuickLinkListData
	{
		public ArrayList LinkListData = new ArrayList();
		
		
		public QuickLinkListData()
		{}
		
		/// <summary>
		/// A null is ignored. The last entry found with the same comment string is removed and the
		/// new data goes to the front. The list is then cut back to ten, so adding to a full list
		/// drops the oldest entry.
		/// </summary>
		public void AddData(LinkData data)
		{
			if(data == null)
			{
				return;
			}
			else
			{
				string comments = data.GetCommentString();
				//if the comments is in the list, remove it and add it to the top
				int find = -1;
			
				for(int i=0;i<LinkListData.Count;i++)
				{
					LinkData linkdata = (LinkData)LinkListData[i];
					string comments2 = linkdata.GetCommentString();
					if(comments == comments2)
					{
						find = i;
					}
				}
				if(find!=-1)
					LinkListData.RemoveAt(find);
				LinkListData.Insert(0,data);
				if(LinkListData.Count > 10)
				{
					LinkData[] datasarray = new LinkData[10];
					LinkListData.CopyTo(0,datasarray,0,10);
					LinkListData.Clear();
					LinkListData.AddRange(datasarray);
				}
			}
		}
	}
}
