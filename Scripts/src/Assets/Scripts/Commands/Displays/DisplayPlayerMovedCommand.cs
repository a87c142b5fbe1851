using System;
using Promises;
using Assets.Scripts.GameScreen;

namespace Assets.Scripts.Commands.Displays
{
	/// <summary>
	/// Shows a player's time token moving along the timeline, and resolves once the display has
	/// finished.
	/// </summary>
	public class DisplayPlayerMovedCommand : ICommand
	{
		private Guid playerId;

		private int destination;

		public DisplayPlayerMovedCommand(Guid playerId, int destination)
		{
			this.playerId = playerId;
			this.destination = destination;
		}

		public Promise<Exception> Execute()
		{
			Deferred<Exception> deferred = new Deferred<Exception>();

			try
			{
				MainGameScreenManager.Instance.DisplayPlayerMoved(playerId, destination).Done(delegate
				{
					deferred.Resolve();
				});
			}
			catch (Exception exception)
			{
				deferred.Reject(exception);
			}
			return deferred.Promise();
		}
	}
}
