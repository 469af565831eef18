// Stands for the phone's display and its user's finger: prints the screen as text and reads one touch a line
// from standard input (tap N, swipe N, type TEXT, back, rotate).
using Host;

var phone = await Phone.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5055", args.Length > 1 ? args[1] : "./phone-data");
Print();
string line;
while (!phone.Closed && (line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    try { await phone.Touch(line); }
    catch (ArgumentException e) { Console.WriteLine(e.Message); }
    if (phone.Closed) Console.WriteLine("(the app is closed)");
    else Print();
}
phone.Stop();
return 0;

void Print()
{
    foreach (var text in phone.Screen()) Console.WriteLine(text);
    Console.WriteLine();
}
