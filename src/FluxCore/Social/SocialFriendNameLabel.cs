using UnityEngine;
using UnityEngine.UI;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend's name on a label; a friend without a name shows their id.
    /// </summary>
    public class SocialFriendNameLabel : MonoBehaviour
    {
        public Text Label;

        public void SetData(FriendInfo friendInfo)
        {
            Label.text = string.IsNullOrEmpty(friendInfo.CommonData.Name) ? friendInfo.Uid : friendInfo.CommonData.Name;
        }
    }
}
