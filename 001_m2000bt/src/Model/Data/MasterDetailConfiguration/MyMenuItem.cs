/*
 * One menu entry: position id, title, page type to open, icon resource name and group tag.
 */
using System;

namespace m2000bt.Model.Data.MasterDetailConfiguration
{
    public class MyMenuItem
    {
        public int _id { get; set; }
        public string _title { get; set; }
        public Type _targetType { get; set; }
        public string _imageSource { get; set; }
        public string _groupMenu { get; set; }

    }
}
