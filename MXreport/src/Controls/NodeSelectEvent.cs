/*
 * Declares a parameterless void callback type for node selection notifications.
 */
namespace MXreport.Controls{
	public delegate void NodeSelectEventHandler();
}
