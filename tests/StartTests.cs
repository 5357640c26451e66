/*
 * Runs only 0.5 s, with the logo splash still up. After 3.5 s more the logo is gone, the state is
 * prestart and the bottom, info and proposal panels show.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartGoesFromLogoSplashToThePrestartMenu()
	{
		World.Start(seconds: 0.5f);
		Assert.True(Commands.Find("Canvas/SplashLogo").activeSelf);
		Engine.Run(3.5f);
		Assert.Null(GameObject.Find("Canvas/SplashLogo"));
		Assert.Equal(gameState.prestartGame, GameController.Instance.getCurrentGameState());
		Assert.Equal("BottomShow", World.Get<Animator>("Canvas/BottomPanel").CurrentStateName);
		Assert.True(Commands.Find("Canvas/InfoPanel").activeSelf);
		Assert.True(Commands.Find("Canvas/ProposalPanel").activeSelf);
	}
}
