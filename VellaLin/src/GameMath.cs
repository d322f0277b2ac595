/*
 * Maps elapsed milliseconds to a sine value in [-1, 1] that repeats every msecDur ms. For example,
 * period 1000 and elapsed 250 give sin(π/2) = 1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
    public class GameMath
    {
        public static double Oscillator(int msecDur, double msecElapsed) { return Math.Sin(2 * Math.PI * ((int)msecElapsed % msecDur) / msecDur); }
    }
}
