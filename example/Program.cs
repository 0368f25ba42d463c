using System;
using System.Linq;
using TypeItWindows.Core;

// What the dictation app does with one recording: build the cleanup prompt, guard the model's
// reply, then turn the text to insert into the UTF-16 units it types.
if (args.Length < 3) {
    Console.Error.WriteLine("usage: TypeItWindows.Example <language-code> <transcript> <model-reply> [dictionary-term ...]");
    return 1;
}

string code = args[0], transcript = args[1], reply = args[2];
string[] terms = args.Skip(3).ToArray();

Console.WriteLine(Cleaner.BuildSystemPrompt(code, terms));
string insert = Cleaner.ApplyGuards(transcript, reply);
Console.WriteLine($"insert: {insert}");
Console.WriteLine($"units: {string.Join(" ", Typing.Utf16Units(insert).Select(u => u.ToString("X4")))}");
return 0;
