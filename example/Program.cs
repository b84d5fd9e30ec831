/*
 * Passes each console line to a Shell until input ends or the game quits.
 */
using System;
using UnityEngine;

var shell = new Shell(Console.Out);
for (string line; !Host.Quitted && (line = Console.ReadLine()) != null;)
    shell.Run(line);
