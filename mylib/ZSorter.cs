/*
 * Collects sprites for a frame, orders them by Z and draws those within a Z range, lowest Z first.
 */
namespace mylib {
	public class ZSorter
	{
		private Sprite[] sortBuffer;
		private bool sorted=false;
		private int cnt=0;
		private int max=SystemConfig.MaxSprites;
		public ZSorter() {
			sortBuffer=new Sprite[SystemConfig.MaxSprites+100];
			max=SystemConfig.MaxSprites;
		}
		public bool Entry(Sprite s) {
			if (cnt>max) return false;
			sortBuffer[cnt++]=s;
			sorted=false;
			return true;
		}

		/// <summary>
		/// Bubble sort into descending Z; sprites with equal Z keep their entry order.
		/// </summary>
		public void Sort() {
			for (int i=0;i<cnt;i++) {
				for (int j=cnt-1; j>i; j--) {
					if (sortBuffer[j].Z>sortBuffer[j-1].Z) {
						Sprite tmp;
						tmp=sortBuffer[j];
						sortBuffer[j]=sortBuffer[j-1];
						sortBuffer[j-1]=tmp;
					}
				}
			}
			sorted=true;
		}

		public void Flush() {
			for (int i=0;i<cnt;i++)
				sortBuffer[i]=null;
			sorted=false;
			cnt=0;
		}

		public void Draw(System.Drawing.Graphics g , double from,double to) {
			Draw(g,from,to,false);
		}

		/// <summary>
		/// Walks from the end, so Z ascends; entries below from are skipped, and the first one
		/// above to stops the loop. clflag empties the buffer afterwards.
		/// </summary>
		public void Draw(System.Drawing.Graphics g , double from,double to,bool clflag) {
			if (!sorted) Sort();
			for (int i=cnt-1;i>=0;i--) {
				if (sortBuffer[i].Z<from) continue;
				if (sortBuffer[i].Z>to) break;
				sortBuffer[i].Draw(g);
			}
			if (clflag) Flush();
		}
	
	}


}
