using UnityEngine;
using UnityEngine.UI;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend's picture, by their id.
    /// </summary>
    public class SocialFriendAvatar : MonoBehaviour
    {
        public Image Image;

        public void SetData(FriendInfo friendInfo)
        {
            Image.sprite = Resources.Load<Sprite>("Avatars/" + friendInfo.Uid);
        }
    }
}
