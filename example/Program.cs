using System;

// The start: plays the game on commands read from standard input, until "quit" or its end.
Console.WriteLine(Play.Start());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() == "")
    {
        continue;
    }
    try
    {
        Console.WriteLine("> " + line.Trim());
        Console.WriteLine(Play.Do(line));
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
