// Stand-in for the showroom's backend: starts the server that ServerApp builds (see ServerApp.cs).
ServerApp.Build(args).Run();
