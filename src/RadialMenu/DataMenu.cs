/*
 * Menu node holding a name and a list of child entries, which can be buttons or further menus.
 */
using System.Collections.Generic;

#region DataMenu

namespace RadialMenu {
	public class DataMenu : IData {
		public List<IData> elements;
	
		public DataMenu(string name, List<IData> elements) {
			this.name = name;
			this.elements = elements;
		}
	
		public void AddElement(IData data) {
			this.elements.Add(data);
		}
	}
#endregion
}
