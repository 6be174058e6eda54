/*
 * The two scroll axes: horizontal and vertical.
 */
namespace Altetia.UIControl.Data.Enums{
	public enum ScrollDirectionEnum{
		HORIZONTAL,
		VERTICAL
	}	
}
