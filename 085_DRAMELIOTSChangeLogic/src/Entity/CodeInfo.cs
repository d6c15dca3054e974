/*
 * Pairs a current id and code with the source code areas it overlaps, and picks from those areas
 * the code with the largest total intersected size.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.TS.ChangeLogic.Entity
{
    public class CodeInfo
    {
        public string CurrentId { set; get; }

        public string CurrentCode { set; get; }

        public List<CodeAreaInfo> OriginDataCodeInfos { get; set; }
    }

    public class CodeAreaInfo
    {
        public string Id { set; get; }

        public double IntersectShapeSize { set; get; }

        public string Code { set; get; }

        public double CenterX { set; get; }

        public double CenterY { set; get; }

        public CodeAreaInfo(string id, double intersectShapeSize, string code, double centerX, double centerY)
        {
            Id = id;
            IntersectShapeSize = intersectShapeSize;
            // Null becomes empty and spaces are trimmed, so " A " and "A" group together.
            Code = (code ?? "").Trim();
            CenterX = centerX;
            CenterY = centerY;
        }
    }

    public static class CodeAreaInfos
    {
        /// <summary>
        /// Sums IntersectShapeSize per Code and keeps that group's items, e.g. A: 3+2=5 beats B: 4;
        /// empty input gives an empty list.
        /// </summary>
        public static List<CodeAreaInfo> GetMaxAreaByCode(this List<CodeAreaInfo> codeAreaInfos)
        {
            var infoGroup = codeAreaInfos.GroupBy(v => v.Code);
            var maxInfo = new List<CodeAreaInfo>();
            var maxSize = 0D;
            foreach (var g in infoGroup)
            {
                var curSize = g.ToList().Sum(v => v.IntersectShapeSize);
                // Ties go to the later group; a group whose sum is negative is never chosen.
                if(curSize < maxSize)
                    continue;

                maxSize = curSize;
                maxInfo = new List<CodeAreaInfo>(g.ToList());
            }

            return maxInfo;
        }
    }
}
