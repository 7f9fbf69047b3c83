/*
 * Holds one layer's mark data as four arrays (text marks, icon marks and two text kinds) and
 * releases their textures on Dispose.
 */
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.LBS.View
{
    public class MarkData : ViewLayerDataBase
    {
        public MarkData(TeleLayerType type, int shapeCount, ViewData data)
            : base(type, shapeCount, data)
        {
            // Starting every array empty lets Dispose loop over them without null checks when
            // nothing has been assigned.
            MarkTextDatas = new MarkTextDataItem[0];
            MarkIconDatas = new MarkIconDataItem[0];
            Text1Datas = new TextData1Item[0];
            Text5Datas = new TextData5Item[0];
        }

        public MarkTextDataItem[] MarkTextDatas { get; internal set; }

        public MarkIconDataItem[] MarkIconDatas { get; internal set; }

        public TextData1Item[] Text1Datas { get; internal set; }

        public TextData5Item[] Text5Datas { get; internal set; }

        /// <summary>
        /// Disposes the Texture of each item that has one in the three text arrays; icon items
        /// carry no texture and are skipped, and the arrays themselves are kept.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < MarkTextDatas.Length; i++)
            {
                if (MarkTextDatas[i].Texture != null)
                    MarkTextDatas[i].Texture.Dispose();
            }

            for (int i = 0; i < Text1Datas.Length; i++)
            {
                if (Text1Datas[i].Texture != null)
                    Text1Datas[i].Texture.Dispose();
            }

            for (int i = 0; i < Text5Datas.Length; i++)
            {
                if (Text5Datas[i].Texture != null)
                    Text5Datas[i].Texture.Dispose();
            }
        }
    }
}
