/*
 * Holds the block graphics for a stage in 256 parallel slots: image, image ID, file name,
 * multi-frame flag and Direct3D texture. A caller picks a set through Normal, Underground, Water,
 * Castle or Heaven (or SetA to SetE directly). Each of these loads a string table through Set and
 * chooses the background color. Set fills the slots through SetBlock, which resolves each path to
 * an ID with the StageManager and fetches the image and texture for that ID. GetImage, the indexer
 * and GetTexture then read slots by number, and UpdateFrames refreshes the textures of multi-frame
 * slots from their stored IDs.
 */
using System;

namespace mylib
{
    /// <summary>
    /// ブロックオブジェクトの管理クラス
    /// </summary>
    class BlockObjects
    {
        /// <summary>
        /// ブロックイメージの配列
        /// </summary>
        private System.Drawing.Image[] im;

        /// <summary>
        /// Manager image ID per slot, kept so UpdateFrames can fetch the texture again without the
        /// path.
        /// </summary>
        private int[] imID;
        /// <summary>
        /// True where ILoader.IsMultiFrame reported the slot's image as multi-frame; only these
        /// slots are refreshed by UpdateFrames.
        /// </summary>
        private bool[] isMultiFrame;

        private string[] imName;

        private StageManager manager;
        private System.Drawing.Image undef;

        private System.Drawing.Color bgColor;

        private Microsoft.DirectX.Direct3D.Texture[] textures;

        /// <summary>
        /// 内部配列
        /// </summary>
        public System.Drawing.Image[] Images
        {
            get { return im; }
        }

        /// <summary>
        /// 内部配列指定
        /// </summary>
        /// <param name="index">配列番号</param>
        /// <returns>ブロックイメージ</returns>
        public System.Drawing.Image this[int index]
        {
            get { return im[index]; }
        }
        
        /// <summary>
        /// 内部配列
        /// </summary>
        public string[] FileNames
        {
            get { return imName; }
        }

        /// <summary>内部配列数</summary>
        public int Length
        {
            get { return im.Length; }
        }

        /// <summary>背景の基本色</summary>
        /// <remarks>これを元に背景となるブロック要素を着色してください</remarks>
        public System.Drawing.Color BgColor
        {
            get { return bgColor; }
            set { bgColor = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="E">校舎</param>
        public BlockObjects(StageManager E)
        {

            // Every parallel array has 256 slots, so block numbers given to Set, SetBlock,
            // GetImage and GetTexture must be 0 to 255.
            im = new System.Drawing.Image[256];
            imID = new int[256];
            isMultiFrame = new bool[256];
            imName = new string[256];
            manager = E;
            undef = manager.GetImageData(0);

            bgColor = BGcolor.SkyBlue;

            textures = new Microsoft.DirectX.Direct3D.Texture[256];

        }

        /// <summary>
        /// ブロックイメージの取得
        /// </summary>
        /// <param name="n">配列No.</param>
        /// <returns>ブロックイメージ</returns>
        public virtual System.Drawing.Image GetImage(int n)
        {
            return im[n];
        }

        /// <summary>
        /// ブロックセットAのイメージ
        /// </summary>
        public virtual void SetA()
        {
            Set(Blocks.SetA);
            bgColor = BGcolor.SkyBlue;

        }

        /// <summary>
        /// ブロックセットBのイメージ
        /// </summary>
        public virtual void SetB()
        {
            Set(Blocks.SetB);
            bgColor = BGcolor.UgBlack;
        }

        /// <summary>
        /// ブロックセットCのイメージ
        /// </summary>
        public virtual void SetC()
        {
            Set(Blocks.SetC);
            bgColor = BGcolor.WaterBlue;
        }

        /// <summary>
        /// ブロックセットDのイメージ
        /// </summary>
        public virtual void SetD()
        {
            Set(Blocks.SetD);
            bgColor = BGcolor.UgBlack;
        }

        /// <summary>
        /// ブロックセットEのイメージ
        /// </summary>
        public virtual void SetE()
        {
            // Starts from set A's table and sky background, then replaces slots 1, 2 and 4; the
            // overrides must follow Set, because Set rewrites every slot.
            Set(Blocks.SetA);
            bgColor = BGcolor.SkyBlue;
            SetBlock(1, "img/kumo.gif");
            SetBlock(2, "img/tsuta.gif");
            SetBlock(4, "img/kumo.gif");
        }

        /// <summary>地上</summary>
        public virtual void Normal()
        {
            SetA();
        }
        /// <summary>地下</summary>
        public virtual void Underground()
        {
            SetB();
        }
        /// <summary>水中</summary>
        public virtual void Water()
        {
            SetC();
        }
        /// <summary>城</summary>
        public virtual void Castle()
        {
            SetD();
        }
        /// <summary>天空</summary>
        public virtual void Heaven()
        {
            SetE();
        }

        /// <summary>
        /// まとめてブロックイメージを変更
        /// </summary>
        /// <param name="s">ブロックの文字列表現テーブル</param>
        public virtual void Set(string[] s)
        {
            // i is declared outside the loop so the second loop carries on where the table ends; s
            // must hold at most 256 non-null entries, or s[i].Equals or im[i] throws.
            int i = 0;
            for (; i < s.Length; i++)
            {
                // An empty string marks an unused block number, so the slot's image, ID, flag and
                // name are reset instead of a file being loaded.
                if (s[i].Equals(""))
                {
                    im[i] = null;
                    imID[i] = 0;
                    isMultiFrame[i] = false;
                    imName[i] = null;
                    continue;
                }
                SetBlock(i, s[i]);
            }
            // Slots past the table are reset as well, so a 40-entry table leaves slots 40 to 255
            // empty and nothing from the previous set's images remains there.
            for (; i < im.Length; i++)
            {
                im[i] = null;
                imID[i] = 0;
                isMultiFrame[i] = false;
                imName[i] = null;
            }
        }


        /// <summary>
        /// ピースワークを変更
        /// </summary>
        /// <param name="num">位置</param>
        /// <param name="url">URL</param>
        public virtual bool SetBlock(int num, string url)
        {
            // Image and texture are both fetched by the one resolved ID, so they come from the
            // same manager entry; the method returns true in every case.
            int ID = manager.GetImageID(url);
            im[num] = manager.GetImageData(ID);
            imID[num] = ID;
            imName[num] = url;
            isMultiFrame[num] = ILoader.IsMultiFrame(im[num]);
            textures[num] = manager.GetTextureData(ID);
            return true;
        }

        public virtual Microsoft.DirectX.Direct3D.Texture GetTexture(int n)
        {
            return textures[n];
        }

        public virtual void UpdateFrames()
        {
            for (int i = 0; i < im.Length; i++)
            {
                if (isMultiFrame[i] == true)
                {
                    // Fetches by the stored ID again, so the slot holds whatever texture the
                    // manager gives for that ID at this call.
                    textures[i] = manager.GetTextureData(imID[i]);
                }
            }
        }
    }
}
