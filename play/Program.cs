// The start: dotnet run --project play, then type commands (see README.md).
Play.Build();
Play.Run(System.Console.In, System.Console.Out);
