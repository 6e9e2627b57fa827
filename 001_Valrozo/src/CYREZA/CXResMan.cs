using System;
using System.Reflection;
using System.Resources;

namespace Valrozo.CYREZA
{	
	/// <summary>
	/// CXResMan is a static access point for embedded resources. It provides
	/// a resource manager for the resources of the entry assembly (RM) and
	/// one for the resources of this library (RTM).
	/// </summary>
	public class CXResMan
	{
        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static CXResMan myInstance;

        /// <summary>
        /// the internal resource manager
        /// </summary>
        private CXResManager rtManager;

        /// <summary>
        /// Returns the internal resource manager.
        /// </summary>
        internal static CXResManager RTM { get { return GetInstance().rtManager; } }

        /// <summary>
		/// the external resource manager
		/// </summary>
		private CXResManager appManager;

		/// <summary>
		/// Returns the external resource manager.
		/// </summary>
		public static CXResManager RM { get { return GetInstance().appManager; } }

        /// <summary>
        /// Constructor
        /// </summary>
        private CXResMan()
        {
            // Get the type declaring the entry point of the
            // entry assembly and create its resource manager
            // Hosted without a managed entry assembly (unmanaged host, other AppDomain), the
            // assembly holding this class, which is the application's own, stands for it.
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? typeof(CXResMan).Assembly;
            Type delegator = entryAssembly.EntryPoint.DeclaringType;
            // Resources of the host application are looked up under the full name of the type
            // holding the entry point.
            appManager = new CXResManager(delegator.FullName, entryAssembly, true);

            // Library resources are looked up under this class's full name in its own assembly.
            rtManager = new CXResManager(typeof(CXResMan).FullName, Assembly.GetAssembly(typeof(CXResMan)), false);



        }

        /// <summary>
		/// GetInstance gets the static instance of this class. If no instance exists an
		/// instance will be created and returned by this static method.
		/// </summary>
		/// <returns>
		/// This methods returns the static instance of the resource manager singleton.
		/// </returns>
		private static CXResMan GetInstance()
		{
			// Singleton| 
			// lazy instantiation and thread-safety:
			// making sure that only one instance is
			// created
			if (myInstance == null)
			{
				// Double-checked lock: the outer test avoids locking after creation, the inner
				// test stops two threads that both saw null from creating two instances.
				lock(typeof(CXResMan))
				{
					if (myInstance == null)
					{
						myInstance = new CXResMan();
					}
				}
			}

			return myInstance;
		}


	}
}
