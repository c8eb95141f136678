/*
 * Plain data holder for a course, made of a name, a level and a list of units. Each unit carries
 * its number, titles, level, start and end times, a time limit, a pass score, a span, and paths or
 * URLs for its icon, program file, text and help. The property names follow the JSON keys in the
 * sample below, where date-times are written as comma-separated fields.
 */
using System;
using System.Collections.Generic;
namespace CommonModels
{
    /*
    "Level": "A",
	"UnitList": [
		{
		"UnitNo": 4,
		"Title": "Unit 4: The graphic designer",
        "SubTitle": "",
		"Level": "(A-2)",
		"Start": "2017,03,14,16,13,14",
		"End": "2017,03,21,16,13,14",
		"LimitTime": 30,
        "PassPoint": 560,
		"Span": 7,
        "IconFile": ".\\Mobile\\Course2\\Unit 4\\e_A0401.png",
        "SB2File": ".\\Mobile\\Course2\\Unit 4\\e_A0401.sb2",
        "TextUrl": "",
        "HelpUrl": ""
		}
	]
     */
    public class CourseInfo
    {
        public CourseInfo()
        {
            
        }

        public string CourseName { get; set; }
        public int Level { get; set; }

        protected List<UnitInfo> _unit_list;
        /// <summary>
        /// The list is created on first read, so callers can add units without assigning a list
        /// first. There is no setter, so only a derived class can replace the list, through the
        /// protected field.
        /// </summary>
        public List<UnitInfo> UnitList {
            get {
                if (null == _unit_list) {
                    _unit_list = new List<UnitInfo>();
                }
                return _unit_list;
            }
        }

        public class UnitInfo
        {

            public UnitInfo()
            {

            }
            
            public DateTime End { get; set; }
            public string HelpUrl { get; set; }
            public string TextUrl { get; set; }
            public string IconFile { get; set; }
            public int Level { get; set; }

            public int LimitTime { get; set; }
            public int PassPoint { get; set; }
            public string SB2File { get; set; }
            public int Span { get; set; }
            public DateTime Start { get; set; }
            public string SubTitle { get; set; }
            public string Title { get; set; }
            public int UnitNo { get; set; }
        }
    }
}
