/*
 * Main checks the arguments and builds the named game. It then passes each standard-input line to
 * Player.Do until the game is done or input ends. After that it simulates up to 60 more seconds
 * waiting for a result and returns 0 only if one was logged.
 */
using System;
using System.Globalization;
using System.Linq;

/// <summary>
/// The start: dotnet run --project example -- GAME [SEED], then the player's commands on standard input.
/// </summary>
public static class Program {

	public static int Main(string[] args){
		int seed = Player.DefaultSeed;
		// A seed that is not an invariant-culture integer counts as a usage error and exits with
		// 1.
		if(args.Length < 1 || args.Length > 2 || (args.Length == 2 && !int.TryParse(args[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))){
			Console.WriteLine("usage: dotnet run --project example -- GAME [SEED]");
			return 1;
		}
		if(!Player.Games.Contains(args[0])){
			Console.WriteLine("unknown game: " + args[0] + "; the games are:");
			foreach(string game in Player.Games)
				Console.WriteLine("  " + game);
			return 1;
		}
		Player player = new Player(args[0], seed, Console.WriteLine);
		string line;
		// Reading stops as soon as Done is true, so lines after that are left unread.
		while(!player.Done && (line = Console.ReadLine()) != null)
			player.Do(line);
		player.RunForResult(60);
		if(player.Result == null){
			Console.WriteLine("no result");
			return 1;
		}
		return 0;
	}
}
