using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RoundSlicer.Core;

namespace RoundSlicer.App
{
	/// <summary>
	/// Loads an assembly from a stream and creates each concrete plug-in of type T in it, keyed by its name.
	/// </summary>
	public class PluginLoader<T> where T : DataProcessor
	{
		public PluginLoader()
		{
			PluginMap = new Dictionary<string, T>();
		}

		public Dictionary<string, T> PluginMap { get; private set; }

		/// <summary>
		/// A later plug-in with the same Name replaces an earlier one, also across calls. Each
		/// matching type needs a public parameterless constructor, or Activator throws.
		/// </summary>
		public void Load(Stream stream)
		{
			using (var ms = new MemoryStream())
			{
				// Assembly.Load takes a byte array, so the whole stream is read into memory first;
				// the stream need not be seekable.
				stream.CopyTo(ms);
				var assembly = Assembly.Load(ms.ToArray());
				foreach (var type in assembly.GetTypes())
				{
					// Abstract types and interfaces are skipped because they cannot be
					// instantiated; T itself counts when it is concrete.
					if (!type.IsAbstract && typeof(T).IsAssignableFrom(type))
					{
						var plugin = (T)Activator.CreateInstance(type);
						PluginMap[plugin.Name] = plugin;
					}
				}
			}
		}
	}
}
