/*
 * Walks a folder tree for image files and returns a list of problem messages in Chinese, where an
 * empty list means nothing was flagged. The constructor stores one set of rules, and Execute
 * applies them in a fixed order. It gathers files by extension, splits off those whose extension
 * is not in the allowed list, and decodes the rest to get their pixel sizes. It then checks even
 * dimensions, maximum and minimum sizes, and the long-to-short side ratio. Files are only decoded
 * when at least one size or ratio rule is active.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.Tool.TextureCheck
{
    public class TextureCheck
    {
        /// <summary>
        /// 检查文件夹路径
        /// </summary>
        private string CheckFolderPath { get; set; }
        /// <summary>
        /// 可用图片格式列表
        /// </summary>
        private List<string> ImageFormatList { get; set; }
        /// <summary>
        /// 是否检查尺寸正整数
        /// </summary>
        private bool IsCheckSize { get; set; }
        /// <summary>
        /// 最小宽度尺寸
        /// </summary>
        private int MinWidth { get; set; }
        /// <summary>
        /// 最小高度尺寸
        /// </summary>
        private int MinHeight { get; set; }
        /// <summary>
        /// 最大宽度尺寸
        /// </summary>
        private int MaxWidth { get; set; }
        /// <summary>
        /// 最大高度尺寸
        /// </summary>
        private int MaxHeight { get; set; }
        /// <summary>
        /// 宽高比例列表
        /// </summary>
        private List<Tuple<int, int>> SizeScales { get; set; }



        /// <summary>
        /// A zero for any min or max value turns that limit off. Both lists are read through Count
        /// in Execute, so they must not be null.
        /// </summary>
        public TextureCheck(string checkFolderPath,
                    List<string> imageFormatList,
                    bool isCheckSize,
                    int minWidth,
                    int minHeight,
                    int maxWidth,
                    int maxHeight,
                    List<Tuple<int, int>> sizeScales)
        {
            CheckFolderPath = checkFolderPath;
            ImageFormatList = imageFormatList;
            IsCheckSize = isCheckSize;
            MinWidth = minWidth;
            MinHeight = minHeight;
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            SizeScales = sizeScales;
        }

        /// <summary>
        /// Builds fresh local lists on every call, so one instance can run repeatedly and return
        /// independent results. Messages appear grouped by rule, not by file.
        /// </summary>
        public List<string> Execute()
        {
            List<string> resultMessageList = new List<string>();
            List<string> filePathList = new List<string>();
            List<string> checkFilePathList = new List<string>();
            List<CustomImage> images = new List<CustomImage>();

            // A missing folder gives a one-message result and no other checks run.
            if (!Directory.Exists(CheckFolderPath))
            {
                resultMessageList.Add("文件夹路径“" + CheckFolderPath + "”不存在！");
                return resultMessageList;

            }

            List<string> checkFolderFilePathList = Directory.EnumerateFiles(CheckFolderPath, "*.*", SearchOption.AllDirectories).ToList();
            foreach (var checkFilePath in checkFolderFilePathList)
            {
                // EndsWith here is case-sensitive, so a file named "A.JPG" is never collected and
                // never reported.
                if (checkFilePath.EndsWith(".jpg") || checkFilePath.EndsWith(".jpeg") || checkFilePath.EndsWith(".png") || checkFilePath.EndsWith(".psd"))
                {
                    filePathList.Add(checkFilePath);
                }
            }
            if (ImageFormatList.Count != 0)
            {
                // Path.GetExtension keeps the leading dot, so allowed entries must look like
                // ".png" and match exactly, including case.
                checkFilePathList = filePathList.FindAll(s => ImageFormatList.Contains(Path.GetExtension(s)));
                List<string> lessFormatFilePathList = filePathList.FindAll(s => !ImageFormatList.Contains(Path.GetExtension(s)));
                string formatString = "";
                // Joins the allowed formats with commas for the message, e.g. [".png", ".jpg"]
                // gives ".png,.jpg".
                for (int i = 0; i < ImageFormatList.Count; i++)
                {
                    formatString += ImageFormatList[i];
                    if (i != ImageFormatList.Count - 1)
                        formatString += ",";
                }
                foreach (var filePath in lessFormatFilePathList)
                {
                    resultMessageList.Add(filePath + "文件不是" + formatString + "文件格式。");
                }
            }
            else
            {
                // An empty format list means every collected file goes on to the size checks.
                checkFilePathList = filePathList;
            }


            // Skips decoding when evenness is off, all four limits are zero and no ratios are
            // given. Any one active rule makes every remaining file get opened.
            if (!((IsCheckSize == false && MaxWidth == 0 && MaxHeight == 0 && MinWidth == 0 && MinHeight == 0)) || SizeScales.Count != 0)
            {
                List<string> correctFilePath = new List<string>();
                foreach (var filePath in checkFilePathList)
                {
                    try
                    {
                        // Embedded color management and image-data validation are both turned off;
                        // only Width and Height are used.
                        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs, false, false))
                            {
                                images.Add(new CustomImage(img.Width, img.Height));
                            }
                        }
                        // A path is added only after its image was added. This keeps
                        // correctFilePath and images index-aligned, so images[i] always belongs to
                        // checkFilePathList[i] below.
                        correctFilePath.Add(filePath);
                    }
                    catch
                    {
                        // Files that fail to open or decode get this message and take no part in
                        // the later size checks.
                        resultMessageList.Add(filePath + "文件无法读取，不是有效的照片文件。");
                    }

                }
                // Replaces the list with decodable files only, which the index-based loops below
                // depend on.
                checkFilePathList = correctFilePath;

                if (IsCheckSize)
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        // For example, a width of 1023 gets a message and 1024 passes.
                        if (images[i].Width % 2 != 0)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸宽{1}不是2的整数倍。", checkFilePathList[i], images[i].Width));
                        }
                        if (images[i].Height % 2 != 0)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸高{1}不是2的整数倍。", checkFilePathList[i], images[i].Height));
                        }
                    }
                }

                if (MaxWidth != 0 || MaxHeight != 0)
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        // Each max is checked on its own, so MaxWidth 2048 with MaxHeight 0 limits
                        // only the width.
                        if (MaxWidth != 0 && images[i].Width > MaxWidth)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸宽{1}大于{2}像素。", checkFilePathList[i], images[i].Width, MaxWidth));
                        }
                        if (MaxHeight != 0 && images[i].Height > MaxHeight)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸高{1}大于{2}像素。", checkFilePathList[i], images[i].Height, MaxHeight));
                        }
                    }
                }

                if (MinWidth != 0 || MinHeight != 0)
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        // Needs no zero guard, since a zero minimum is never greater than a real
                        // size.
                        if (images[i].Width < MinWidth)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸宽{1}小于{2}像素。", checkFilePathList[i], images[i].Width, MinWidth));
                        }
                        if (images[i].Height < MinHeight)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸高{1}小于{2}像素。", checkFilePathList[i], images[i].Height, MinHeight));
                        }
                    }
                }

                if (SizeScales.Count != 0)
                {
                    string scaleString = "";
                    for (int i = 0; i < SizeScales.Count; i++)
                    {
                        // Formats the allowed ratios as text for the message, e.g. (1,2) and (1,4)
                        // give "1:2、1:4".
                        scaleString += SizeScales[i].Item1.ToString() + ":" + (SizeScales[i].Item2).ToString();
                        if (i != SizeScales.Count - 1)
                            scaleString += "、";
                    }
                    for (int i = 0; i < images.Count; i++)
                    {
                        // Orientation is ignored, so 512x1024 and 1024x512 are treated the same.
                        int min = Math.Min(images[i].Height, images[i].Width);
                        int max = Math.Max(images[i].Height, images[i].Width);

                        // Only whole-number ratios can match. For example, 300x200 gives 300 % 200
                        // = 100, so it is reported as "200:300" without looking at the list.
                        if (max % min != 0)
                        {
                            resultMessageList.Add(string.Format("{0}文件尺寸宽高比{1}:{2}不在{3}内。", checkFilePathList[i], min, max, scaleString));
                            continue;

                        }

                        int scale = max / min;
                        // Matches on Item2 alone; Item1 is shown in the message but never
                        // compared. For example, 1024x512 gives scale 2 and passes if any entry
                        // has Item2 == 2.
                        Tuple<int, int> correctScale = SizeScales.Find(s => s.Item2 == scale);
                        if (correctScale == null)
                        {
                            // Reports the ratio as 1:scale, e.g. 2048x512 gives "1:4".
                            resultMessageList.Add(string.Format("{0}文件尺寸宽高比{1}:{2}不在{3}内。", checkFilePathList[i], 1, scale, scaleString));
                        }
                    }
                }
            }
            return resultMessageList;
        }
    }

}
