/*
 * Plain data holder for one student: an id, a name, two address lines, the current login time, and
 * the previous login and logout times, following the JSON sample below.
 */
using System;

namespace CommonModels
{
    /*
    {
	"StudentId":"cl000001",
	"StudentName":"",
	"PrevLogin":"2017,03,14,16,13,14",
	"PrevLogout":"2017,03,14,16,59,14",
	"NowLogin": "2017,03,21,16,13,14",
	"Address1":"",
	"Address2":""
    }
     */
    public class StudentInfo
    {
        public StudentInfo()
        {
        }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public DateTime NowLogin { get; set; }
        public DateTime PrevLogin { get; set; }
        public DateTime PrevLogout { get; set; }
        public string StudentId { get; set; }
        public string StudentName { get; set; }

    }
}
