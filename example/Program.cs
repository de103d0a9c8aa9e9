// The start: builds the game's scene, then hands it each command typed on standard input, one a line.
Scene scene = new Scene();
string line;
while ((line = System.Console.ReadLine()) != null)
{
	scene.Do(line);
}
