/*
 * Defines data items that each carry a CommonData payload, a name and a repeat count, and are
 * tagged with a Guid. The abstract base holds the payload and the Guid, and it offers static
 * helpers that match Guids against collections. The two concrete classes differ in the type label
 * shown in their rows, and the slider starts with one zero byte of content. SendData builds a new
 * payload by repeating the content Repeat times. Copy makes its own copy of the payload but keeps
 * the same Guid.
 */
using System;
using System.Collections;
using System.Web.Services;


namespace PrireMex.Data
{
  [Serializable()]
  public abstract class CustomizedItemBase : BaseData
	{
    protected CommonData mCommonData = new CommonData();
    /// <summary>
    /// Identity of the item, created fresh for each instance; IsSameId and the static helpers
    /// compare against it, and Copy carries it over unchanged.
    /// </summary>
    private Guid mGuid = Guid.NewGuid();
    protected CustomizedItemBase()
		{
		}
    public abstract int Repeat
    {
      get;
      set;
    }

    public abstract CommonData CommonData
    {
      get;
      set;
    }

    public abstract CommonData SendData
    {
      get ;
    }

    public abstract string Name
    {
      get;
      set;
    }
    public Guid Guid
    {
      get
      {
        return mGuid;
      }
      set
      {
        mGuid = value;
      }
    }

    /// <summary>
    /// Column titles for a list view; they line up with the four strings each subclass returns from
    /// GetItemStrings.
    /// </summary>
    public static string[] GetHeaderStrings()
    {
      return new string[]{"Name", "Type", "Format", "Default Content"};
    }
    public bool IsSameId(Guid id)
    {
      return (mGuid == id);
    }
    /// <summary>
    /// Linear search that stops at the first match; an empty collection yields false.
    /// </summary>
    public static bool IsInCollection(Guid id, Guid[] idCollection)
    {
      bool ret = false;

      for (int i = 0; i < idCollection.Length; i++)
      {
        if (id == idCollection[i])
        {
          ret = true;
          break;
        }
      }
      return ret;
    }
    /// <summary>
    /// Keeps, in their original order, the ids that also appear in fullCollection, duplicates
    /// included; for example ids {A, B, A} against {A} give {A, A}.
    /// </summary>
    public static Guid[] RemoveNoneExistId(Guid[] ids, Guid[] fullCollection)
    {
      ArrayList list = new ArrayList();
      for (int i = 0; i < ids.Length; i++)
      {
        if (IsInCollection(ids[i], fullCollection))
        {
          list.Add(new Guid(ids[i].ToByteArray()));
        }
      }

      return ((Guid[])list.ToArray(typeof(Guid)));
    }

    /// <summary>
    /// Empty defaults, so a subclass overrides only the update it needs.
    /// </summary>
    public virtual void UpdateSummary(CustomizedData data)
    {
    }
    public virtual void UpdateValue(CustomizedData data, Configuration config)
    {
    }
  }

  [Serializable()]
  public class CustomizedItem : CustomizedItemBase
  {
    private int mRepeat = 1;

    public CustomizedItem() : base()
    {
    }

    public override string Name
    {
      get 
      {
        return mCommonData.Name;
      }
      set 
      {
        mCommonData.Name = value;
      }
    }
    public override int Repeat
    {
      get { return mRepeat; }
      set { mRepeat = value; }
    }
    /// <summary>
    /// Concatenates the content mRepeat times into a new CommonData whose other fields keep their
    /// defaults; content {1, 2} with Repeat 3 gives {1, 2, 1, 2, 1, 2}, and Repeat 0 or less gives
    /// an empty payload.
    /// </summary>
    public override CommonData SendData
    {
      get
      {
        ArrayList dataList = new ArrayList();
        for (int i = 0; i < mRepeat; i++)
        {
          dataList.AddRange(mCommonData.Content);
        }

        CommonData data = new CommonData();
        data.Content = (byte[])dataList.ToArray(typeof(byte));
        return data;
      }
    }
    public override CommonData CommonData
    {
      get { return mCommonData; }
      set { mCommonData = value; }
    }
    public CustomizedItem(string name, emViewFormat defaultFormat, 
      string comments, byte[] defaultContent) : base()
    {
      mCommonData.Name = name;
      mCommonData.Format = defaultFormat;
      mCommonData.Comments = comments;

      // The default content is copied into a new array, so the caller's array is not shared with
      // the item.
      mCommonData.Content = new byte[defaultContent.Length];
      if (defaultContent != null)
      {
        Array.Copy(defaultContent, mCommonData.Content, defaultContent.Length);
      }
    }

    /// <summary>
    /// The payload is copied through CommonData.Copy, while the Guid is rebuilt from its bytes with
    /// the same value, so IsSameId on the copy still matches the original's id.
    /// </summary>
    public override BaseData Copy()
    {
      CommonData data = (CommonData)mCommonData.Copy();
      return new CustomizedItem() { mCommonData = data, 
        Guid = new Guid(Guid.ToByteArray()), 
        Repeat = Repeat};
    }

    public override string[] GetItemStrings()
    {
      string[] strs = { mCommonData.Name, "Data", mCommonData.Format.ToString(), mCommonData.GetViewString() };
      return strs;
    }
  }
  [Serializable()]
  public class CustomziedItemSlider : CustomizedItemBase
  {
    private int mRepeat = 1;

    public CustomziedItemSlider() : base()
    {
      // A slider starts with a single zero byte as content.
      mCommonData.Content = new byte[1];
    }

    public override CommonData CommonData
    {
      get { return mCommonData; }
      set { mCommonData = value; }
    }
    /// <summary>
    /// Same repetition rule as in CustomizedItem: content repeated mRepeat times into a new
    /// CommonData.
    /// </summary>
    public override CommonData SendData
    {
      get
      {
        ArrayList dataList = new ArrayList();
        for (int i = 0; i < mRepeat; i++)
        {
          dataList.AddRange(mCommonData.Content);
        }

        CommonData data = new CommonData();
        data.Content = (byte[])dataList.ToArray(typeof(byte));
        return data;
      }
    }
    public override string Name
    {
      get
      {
        return mCommonData.Name;
      }
      set
      {
        mCommonData.Name = value;
      }
    }
    public override int Repeat
    {
      get { return mRepeat; }
      set { mRepeat = value; }
    }

    public override BaseData Copy()
    {
      CommonData data = (CommonData)mCommonData.Copy();
      return new CustomziedItemSlider(){mCommonData = data, 
        Guid = new Guid(Guid.ToByteArray()), 
        Repeat = Repeat};
    }

    public override string[] GetItemStrings()
    {
      string[] strs = { mCommonData.Name, "Slider", mCommonData.Format.ToString(), mCommonData.GetViewString() };
      return strs;
    }
  }
}
