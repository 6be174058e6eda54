/*
 * The three load states: unloaded, loading and loaded.
 */
using System;
namespace Altetia.Enum{

	public enum LoadableStateEnum {
		UNLOADED,
		LOADING,
		LOADED
	}
}
