/*
 * Generates pseudo-random numbers with a linear congruential formula. Each read of M computes (45
 * * previous + 1213) mod 2^20, so seed 0 gives 1213. Setting M reseeds it.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace mylib
{
	public class Random
	{
		int random = 0;
		int randomA = 45;
		int randomC = 1213;
		int randomM = 1048576;
		public Random(int r)
		{
			random = r;

		}
		public Random() 
		{

			System.Random r = new System.Random();
			// The seed taken from System.Random is reduced to the range 0 to 9999.
			random = r.Next() % 10000;

		}
		public int M
		{
			get 
			{
				random = ((randomA * random) + randomC) % randomM;
				return random;
			}
			set 
			{
				random = value;
			}
		}
	}




}
