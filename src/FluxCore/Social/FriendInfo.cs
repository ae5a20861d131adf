using FluxCore.DataGenerator;

namespace FluxCore.Social
{
    /// <summary>
    /// A friend of the player as the backend lists them: app uid and common data.
    /// </summary>
    public class FriendInfo
    {
        public string Uid;
        public FluxCommonData CommonData = new FluxCommonData();
    }
}
