// The example host: it does the host's part and no more. It creates a target, hands it the
// stand-in factory and security manager, sends it the message descriptor read from the file named
// on the command line with a parent window handle of 0, and prints the answer.
using System;
using System.IO;
using abMessageTargetBase;
using Sage.Messaging;
using tsAuthInterfaces;
using tsObjectFactory;

ABTarget target = new ABTarget();
target.SetFactoryManager(new FactoryClass());
target.SetSecurityManager(new SecurityClass());
string descriptor = File.ReadAllText(args[0]);
Console.WriteLine(((IMessageTargetWithReturn)target).ReceiveMessage(descriptor, 0L));
