/*
 * Ready-to-play display command that adds no setup beyond its base class.
 */
using System;

namespace Assets.Scripts.Commands.Displays
{
	public class DisplayReadyToPlayCommand : DisplayReadyToPlayCommandBase
	{
		public DisplayReadyToPlayCommand(Guid gameid) : base(gameid) { }

        protected override void AdditionalSetup()
        {

        }
	}
}
