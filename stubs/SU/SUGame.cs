// Stand-in for the SU services kit: hands out one instance of each service.
using System;
using System.Collections.Generic;

public static class SUGame
{
	static Dictionary<Type, object> services = new Dictionary<Type, object>();

	public static T Get<T>() where T : new()
	{
		object service;
		if (!services.TryGetValue(typeof(T), out service)) {
			service = new T();
			services[typeof(T)] = service;
		}
		return (T)service;
	}
}
