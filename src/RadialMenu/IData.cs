/*
 * Base class for menu entries, carrying only the name each one shows.
 */
#region IData
namespace RadialMenu {
    public class IData {
        public string name;
    }
#endregion
}
