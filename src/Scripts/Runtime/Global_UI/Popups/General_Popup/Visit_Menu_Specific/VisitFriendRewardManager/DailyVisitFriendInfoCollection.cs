/*
 * Records which friends have already been visited for a reward, one entry per friend id. Adding
 * ignores null entries and ids already present. A reward counts as available until the friend's id
 * is in the list, and ResetData empties the list.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class DailyVisitFriendInfo
{
    public string FriendId;

    public DailyVisitFriendInfo()
    {
    }

    public DailyVisitFriendInfo(string fId)
    {
        FriendId = fId;
    }
}

public class DailyVisitFriendInfoCollection
{
    [XmlElement("DailyVisitFriendInfo")]
    public List<DailyVisitFriendInfo> VisitInfoList = new List<DailyVisitFriendInfo>();

    public DailyVisitFriendInfoCollection()
    {
    }

    public bool AddVisitInfo(DailyVisitFriendInfo vInfo)
    {
        // Returns false for null or an id already in the list, so the caller can tell whether this
        // visit is a new one.
        if (vInfo != null && VisitInfoList.Find((v) => v.FriendId == vInfo.FriendId) == null)
        {
            VisitInfoList.Add(vInfo);
            return true;
        }
        return false;
    }

    public bool IsRewardAvailable(string friendId)
    {
        return VisitInfoList.Find((v) => v.FriendId == friendId) == null;
    }

    public void ResetData()
    {
        VisitInfoList.Clear();
    }
}
