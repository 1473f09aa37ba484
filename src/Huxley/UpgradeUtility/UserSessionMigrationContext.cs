/*
 * Holds the current user id, user name and session id in one process-wide instance. Initialise
 * must run before GetInstance, which throws otherwise, and each Initialise call replaces the
 * previous instance.
 */
using System;

namespace VALNEVIK.Huxley.UpgradeUtility
{
	public class UserSessionMigrationContext
	{
		private static UserSessionMigrationContext _instance;

		public static UserSessionMigrationContext GetInstance()
		{
			if (_instance == null)
			{
				throw new Exception("Singleton not initialized.");
			}

			return _instance;
		}

		public static void Initialise(int currentUserId, string currentUserName, Guid currentSessionId)
		{
			_instance = new UserSessionMigrationContext { CurrentUserId = currentUserId, CurrentUserName = currentUserName, CurrentSessionId = currentSessionId };
		}

		public int CurrentUserId { get; private set; }

		public string CurrentUserName { get; private set; }

		public Guid CurrentSessionId { get; private set; }
	}
}
