// The start: registers the scenes, loads Splash and reads typed commands until the input ends or
// the game quits (see Host.Run).
Host.Start();
Host.Run(System.Console.In);
