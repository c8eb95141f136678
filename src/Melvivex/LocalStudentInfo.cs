/*
 * Holds one student's account details, login timestamps and a list of per-unit theme progress
 * records. Progress is written and read by matching an entry's Level and UnitNo, and
 * CalcThemeProgress averages the stored percentages. SetThemeStatus only updates entries already
 * in ThemeStatusList; new entries must be added to that list directly. Both constructors call
 * Clear first, so the four identifying strings start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Melvivex {
  // ========================================================================
  // 受講生情報
  // ========================================================================
  public class LocalStudentInfo {   
    public LocalStudentInfo() { Clear(); }

    /// <summary>
    /// Clear runs before the assignments, so any argument passed here replaces the empty default it
    /// set.
    /// </summary>
    public LocalStudentInfo(
      string id, string password, string student_name, string course_name
    ) {
      Clear();
      Id = id; Password = password; StudentName = student_name;
      CourseName = course_name;
    }

    public string Id { set { _id = value; } get { return _id; } }

    public string Password { set { _password = value; } get { return _password; } }

    public string StudentName {
      set { _student_name = value; }
      get { return _student_name; }
    }

    public string CourseName {
      set { _course_name = value; }
      get { return _course_name; }
    }

    public string SchoolName {
      set { _school_name = value; }
      get { return _school_name; }
    }

    public string BirthYear {
      set { _birth_year = value; }
      get { return _birth_year; }
    }

    public DateTime ExpirationDate {
      set { _expiration_date = value; }
      get { return _expiration_date; }
    }

    /// <summary>
    /// The getter creates the list on first access, so callers never see null and can add entries
    /// through it.
    /// </summary>
    public List<ThemeStatus> ThemeStatusList {
      get {
        if (_theme_status_list == null) {
          _theme_status_list = new List<ThemeStatus>();
        }

        return _theme_status_list;
      }
    }

    public string AgreementType {
      set { _agreement_type = value; } get { return _agreement_type; }
    }

    public string NoticeExists {
      set { _notice_exists = value; }
      get { return _notice_exists; }
    }

    public string LoginIPAddress {
      set { _login_ipaddress = value; }
      get { return _login_ipaddress; }
    }

    public DateTime ClassStartDate {
      set { _class_start_date = value; } get { return _class_start_date; }
    }

    public PersonType PersonType {
      set { _person_type = value; } get { return _person_type; }
    }

    // ---------------------------------------------------------------------
    // このopen時の接続日時
    // ---------------------------------------------------------------------
    public DateTime NowLogin {
      set; get;
    } // now_login

    // ---------------------------------------------------------------------
    // 前回の接続日時
    // ---------------------------------------------------------------------
    public DateTime PrevLogin {
      set; get;
    } // prev_login

    // ---------------------------------------------------------------------
    // 前回の切断日時
    // ---------------------------------------------------------------------
    public DateTime PrevLogout {
      set; get;
    } // prev_logout

    // ---------------------------------------------------------------------
    // テーマ進捗状況：保存
    // ---------------------------------------------------------------------
    public bool SetThemeStatus(int level, int unit_no, int progress) {
      // Only the first entry whose Level and UnitNo both match is changed. If nothing matches, the
      // method returns false and adds no entry.
      bool is_exists = false;

      foreach (var a_theme_status in ThemeStatusList) {
        if (a_theme_status.Level == level && a_theme_status.UnitNo == unit_no) {
          a_theme_status.Progress = progress;

          // Passed is recomputed on every call, so lowering progress below 100 also clears it. For
          // example, 100 or 120 sets it true and 99 sets it false.
          if (100 <= progress) {
            a_theme_status.Passed = true;
          } else {
            a_theme_status.Passed = false;
          }

          is_exists = true;
          break;
        }
      }

      return is_exists;
    }

    // ---------------------------------------------------------------------
    // テーマ進捗状況：読込
    // ---------------------------------------------------------------------
    public ThemeStatus GetThemeStatus(int level, int unit_no) {
      // The search is linear. It returns the first matching entry, which callers may modify, or
      // null when no entry matches.
      foreach (var a_theme_status in ThemeStatusList) {
        if (a_theme_status.Level == level && a_theme_status.UnitNo == unit_no) {
          return a_theme_status;
        }
      }

      return null;
    }

    // ---------------------------------------------------------------------
    // 進捗率
    // ---------------------------------------------------------------------
    public double CalcThemeProgress() { return CalcThemeProgress(-1); }

    public double CalcThemeProgress(int level) {
      double percentage = -1.0;

      // Returns -1.0 when the list is empty, and also when the loop counts no entry. That happens
      // for level 0 or for a level with no entries.
      if (ThemeStatusList.Count <= 0) { return percentage; }

      int count = 0;
      double progress_total = 0.0;

      foreach (var a_theme_status in ThemeStatusList) {
        if (level < 0) {
          // Entries with zero or negative progress still add to count, so they lower the average
          // without adding to the total.
          if (0 < a_theme_status.Progress) {
            progress_total += (double) a_theme_status.Progress / 100.0;
          }
          count++;
        }
        else {
          if (0 < level && a_theme_status.Level == level) {
            if (0 < a_theme_status.Progress) {
              progress_total += (double) a_theme_status.Progress / 100.0;
            }
            count++;
          }
        } // end if
      } // end foreach

      if (0 < count) {
        // Each progress is scaled to a 0–1 fraction, averaged, then scaled back. For example,
        // progresses 50 and 100 at the chosen level give (0.5 + 1.0) / 2 * 100 = 75.0.
        percentage = (progress_total / (double) count) * 100;
      }

      return percentage;
    }

    // ---------------------------------------------------------------------
    // 変数
    // ---------------------------------------------------------------------
    private string _id;
    private string _password;
    private string _student_name;
    private string _course_name;
    private string _school_name;
    private string _birth_year;
    private DateTime _expiration_date;
    /// <summary>
    /// These three strings default to empty, while the other string fields start null unless Clear
    /// or a setter assigns them.
    /// </summary>
    private string _agreement_type = string.Empty;
    private List<ThemeStatus> _theme_status_list;
    private string _notice_exists = string.Empty;
    private string _login_ipaddress = string.Empty;
    private DateTime _class_start_date;
    private PersonType _person_type;
    

    // ---------------------------------------------------------------------
    // クリア
    // ---------------------------------------------------------------------
    protected void Clear() {
      // Only these four properties are reset. School name, birth year, dates, person type and the
      // theme list keep their current values.
      Id = string.Empty; Password = string.Empty;
      StudentName = string.Empty; CourseName = string.Empty;
    }
  }
}
