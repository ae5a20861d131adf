using System.Collections.Generic;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// A cheat of the cheat popup: Prepare sets its arguments (the fields, toggles and buttons the
    /// popup shows), ApplyCheat acts with what they hold.
    /// </summary>
    public abstract class BaseCheat
    {
        public readonly List<CheatArgumentBase> Arguments = new List<CheatArgumentBase>();

        public virtual void Prepare()
        {
        }

        public virtual void ApplyCheat()
        {
        }
    }
}
