/*
 * Justification options: begin, center and end.
 */
namespace Altetia.UIControl.Data.Enums {
	public enum JustificationEnum{
		BEGIN,
		CENTER,
		END
	}
}
