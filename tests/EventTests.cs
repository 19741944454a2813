/*
 * Checks that EventManager holds a fired event and its arguments until Update passes them to the
 * handler registered for that event, and that unregistering stops later deliveries.
 */
using System.Collections.Generic;
using Framework.Event;
using Xunit;

public class EventTests
{
	[Fact]
	public void FiredEventReachesHandlersOnUpdateUntilUnregistered()
	{
		EventManager events = new EventManager();
		List<object[]> got = new List<object[]>();
		EventHandler handler = (e, args) => got.Add(args);
		events.RegisterEventHandler(EventDefine.BallGameResultWait, handler);

		events.Fire(EventDefine.BallGameResultWait, "won");
		// This event has no handler here, so it must add nothing.
		events.Fire(EventDefine.DiamondCountChanged);
		Assert.Empty(got);
		events.Update();
		Assert.Single(got);
		Assert.Equal("won", got[0][0]);

		events.UnregisterEventHandler(EventDefine.BallGameResultWait, handler);
		events.Fire(EventDefine.BallGameResultWait, "again");
		events.Update();
		Assert.Single(got);
	}
}
