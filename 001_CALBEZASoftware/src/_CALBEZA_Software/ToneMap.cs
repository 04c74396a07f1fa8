/*
 * Turns single key tones into Cmd values using a table loaded from JSON. The table has seventeen
 * pages, one main page and sixteen shift pages, and each page maps the sixteen keys 0-9, *, #, A,
 * B, C and D to the name of a Cmd member. Load parses the JSON once into the private MapStruct.
 * GetCmd then adds each tone to History and hands it to ProcessCmd, which picks a page from
 * _ActiveShift, parses the stored name with Enum.Parse and passes a successfully parsed result to
 * SetShiftState. That last step makes a shift one-shot: a ShiftN command selects page N for the
 * next tone only, and any other result returns to the main page. Load must run before GetCmd can
 * return anything but Cmd.Unknown, and History keeps growing until ClearHistory is called.
 */
using System;
using Newtonsoft.Json;

namespace _CALBEZA_Software
{
    /// <summary>
    /// An instance carries four pieces of state between calls: the parsed table, the raw JSON it
    /// came from, a running record of tones and the current page selector. Because the selector
    /// survives from one GetCmd call to the next, one instance should serve one stream of tones. If
    /// two streams were interleaved on the same instance, a shift produced by one stream would
    /// change the page used for the other stream's next tone.
    /// </summary>
    public class ToneMap
    {
        public string Name { get; private set; } = "Default";
        /// <summary>
        /// Built by plain concatenation of everything passed to GetCmd and AddToHistory, with no
        /// separator. For example, the tones "1", "*" and "2" give "1*2", so a multi-character
        /// entry from AddToHistory can no longer be told apart from separate tones. It starts as an
        /// empty string rather than null, so each += yields a real string even before the first
        /// ClearHistory.
        /// </summary>
        public string History { get; private set; } = "";
        /// <summary>
        /// Holds the exact text last passed to Load, even when parsing that text failed. After a
        /// failed Load it can therefore disagree with the table actually in use, which is then the
        /// empty default. It is null until Load has run at least once.
        /// </summary>
        public string MapStr { get; private set; }

        /// <summary>
        /// The parsed table that ProcessCmd reads on every tone. As a struct it can never be null.
        /// Before Load, or after a Load whose parse threw, it is a default value in which every key
        /// string on every page is null. Every lookup on such a table throws inside Enum.Parse, and
        /// GetCmd turns that into Cmd.Unknown.
        /// </summary>
        private MapStruct mapStruct;

        /// <summary>
        /// Page selector: 0 means the Main page, and 1 to 16 mean Shift1 to Shift16. SetShiftState
        /// rewrites it after each lookup that parses. Example: with Main.Star = "Shift1",
        /// GetCmd("*") returns Shift1 and sets 1. GetCmd("5") then reads Shift1.T5; if that also
        /// says "Shift1", page 1 stays active, otherwise an ordinary command sets 0. It is a public
        /// field, so outside code can store any int here.
        /// </summary>
        public int _ActiveShift;

        #region Load
        /// <summary>
        /// Replaces the table with the one parsed from jsonMapStr. The expected shape is an object
        /// with a ToneMap property whose Main and Shift1 to Shift16 objects carry T0 to T9, Star,
        /// Pound, A, B, C and D strings. An example is
        /// {"ToneMap":{"Main":{"T1":"Shift2"},"Shift2":{"T1":"Shift1"}}}. Any page or key left out
        /// of the JSON stays null. Load does not touch History or _ActiveShift, so a shift chosen
        /// under the old table still decides which page the next tone reads in the new one.
        /// </summary>
        public void Load(string jsonMapStr)
        {
            // Stored before parsing, so the raw text is kept even if the parse below throws. It is
            // not cleared on failure.
            MapStr = jsonMapStr;
            // Resetting before parsing means a failed parse leaves an empty table rather than the
            // previously loaded one. Without this line, a malformed string would leave the earlier
            // mapping silently in force while MapStr showed the new text.
            mapStruct = new MapStruct();

            // Malformed JSON, or a JSON value that cannot be converted to a field's type, throws
            // inside the try. The empty catch swallows the exception, so the caller gets no error
            // from Load and only sees every later GetCmd return Cmd.Unknown.
            try
            {
                // Json.NET matches JSON property names to these public struct fields without
                // regard to case by default, so "toneMap" or "t0" fill the same fields as
                // "ToneMap" and "T0". By default, JSON properties with no matching field are
                // ignored, and fields with no matching property keep their default null strings.
                mapStruct = JsonConvert.DeserializeObject<MapStruct>(MapStr);
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region ClearHistory()
        /// <summary>
        /// Resets the record to an empty string rather than null, so later appends in GetCmd and
        /// AddToHistory start clean. The table, MapStr and the page selector are left untouched.
        /// Clearing History in the middle of a shift therefore does not cancel the shift.
        /// </summary>
        public void ClearHistory()
        {
            History = "";
        }
        #endregion
        #region AddToHistory()
        /// <summary>
        /// Appends caller-supplied text to the same record that GetCmd writes to, with no
        /// separator. A null argument adds nothing, because string concatenation treats null as
        /// empty. Example: with History "12", calling AddToHistory("|") and then GetCmd("3") gives
        /// "12|3". Each append builds a new string, so History grows across calls until
        /// ClearHistory runs.
        /// </summary>
        public void AddToHistory(string historyToAdd)
        {
            History += historyToAdd;
        }
        #endregion
        #region GetCmd()
        /// <summary>
        /// Entry point for one tone: it records the tone, then resolves it against the current
        /// page. The result comes from ProcessCmd, which also moves the page selector. If the parse
        /// inside the lookup throws, the result is Cmd.Unknown and the selector stays where it was,
        /// because SetShiftState runs only after a successful parse. Example: on page 3 with
        /// Shift3.T5 absent from the JSON, GetCmd("5") returns Unknown and page 3 stays active. On
        /// the same page, GetCmd("E") also returns Unknown but goes back to Main.
        /// </summary>
        public Cmd GetCmd(string tone)
        {
            // Recorded before the lookup, so tones that fail to parse or match no key still appear
            // in History. A null tone adds nothing here and then matches no case in ProcessCmd.
            History += tone;
            // The try covers the whole lookup, including every Enum.Parse call inside ProcessCmd,
            // so no parse error escapes GetCmd to the caller.
            try
            {
                // Map is a struct, so it is passed by value and ProcessCmd works on a copy of the
                // loaded table. The only state the call changes is _ActiveShift on this instance.
                return ( ProcessCmd( mapStruct.ToneMap, tone));
            }
            catch (Exception)
            {
                // Reached when Enum.Parse throws. That is ArgumentNullException for a key absent
                // from the JSON, and ArgumentException for an empty string or a name that is not a
                // Cmd member. A case difference also throws, for example "shift1" against Shift1,
                // because this overload compares names case-sensitively.
                return Cmd.Unknown;
            }
        }
        #endregion
        #region SetShiftState()
        /// <summary>
        /// Maps the command just produced to the page used for the next tone: ShiftN sets N, and
        /// every other command sets 0. Because it runs after every lookup that parses, a shift
        /// lasts for one tone. Example: Shift4 followed by tone "7" reads Shift4.T7, and unless
        /// that entry is itself a shift, the selector returns to Main. An entry naming its own
        /// page, such as Shift4.T7 = "Shift4", keeps page 4 active for as long as that key is
        /// pressed.
        /// </summary>
        private void SetShiftState(Cmd cmd)
        {
            // Matches on the enum value, not the name. Enum.Parse also accepts numeric strings,
            // turning "3" into the value 3, so a numeric entry in the JSON lands on whichever
            // shift case has that value, or on default.
            switch (cmd)
            {
                // The number written to _ActiveShift in each case equals the N in Cmd.ShiftN,
                // which is also the N of the Map field ShiftN that ProcessCmd reads. Keeping these
                // three in step is what routes a shift to the right page.
                case Cmd.Shift1:
                    _ActiveShift = 1;
                    break;
                case Cmd.Shift2:
                    _ActiveShift = 2;
                    break;
                case Cmd.Shift3:
                    _ActiveShift = 3;
                    break;
                case Cmd.Shift4:
                    _ActiveShift = 4;
                    break;
                case Cmd.Shift5:
                    _ActiveShift = 5;
                    break;
                case Cmd.Shift6:
                    _ActiveShift = 6;
                    break;
                case Cmd.Shift7:
                    _ActiveShift = 7;
                    break;
                case Cmd.Shift8:
                    _ActiveShift = 8;
                    break;
                case Cmd.Shift9:
                    _ActiveShift = 9;
                    break;
                case Cmd.Shift10:
                    _ActiveShift = 10;
                    break;
                case Cmd.Shift11:
                    _ActiveShift = 11;
                    break;
                case Cmd.Shift12:
                    _ActiveShift = 12;
                    break;
                case Cmd.Shift13:
                    _ActiveShift = 13;
                    break;
                case Cmd.Shift14:
                    _ActiveShift = 14;
                    break;
                case Cmd.Shift15:
                    _ActiveShift = 15;
                    break;
                case Cmd.Shift16:
                    _ActiveShift = 16;
                    break;
                // Covers every command that is not one of the sixteen shift members.
                default:
                    // Unknown lands here too, because it is not among the listed cases. That is
                    // why a tone matching no key clears an active shift instead of leaving it.
                    _ActiveShift = 0;
                    break;
            }
        }
        #endregion
        #region ProcessCmd()
        /// <summary>
        /// Two-level lookup: the outer switch picks the key field from the tone string, and the
        /// inner switch picks the page from _ActiveShift. The chosen string is then parsed into a
        /// Cmd. Example: with _ActiveShift 2 and tone "#", a Shift2.Pound of "Shift1" parses to
        /// Cmd.Shift1, SetShiftState sets page 1, and the method returns Cmd.Shift1. Parse failures
        /// propagate out of this method to the catch in GetCmd, so SetShiftState at the end is
        /// skipped for them.
        /// </summary>
        private Cmd ProcessCmd(Map toneMap, string tone)
        {
            // Stays Unknown when the tone matches none of the sixteen keys. Examples are "E", a
            // lower-case "a", an empty string, a multi-character string such as "12", or null.
            // That Unknown still passes through SetShiftState below and so resets the page to
            // Main.
            Cmd toneCmd = Cmd.Unknown;

            // A switch on a string compares the whole string exactly, so only the one-character
            // strings listed match. Surrounding spaces, as in "1 ", make a tone miss every case.
            switch(tone)
            {
                // Digit keys map to fields T0 to T9. The structure of this branch repeats for
                // every key below, with only the field name changing.
                case "0":
                    // Inner switch: 0 selects Main, and 1 to 16 select Shift1 to Shift16. Each
                    // case reads the same key field from a different page.
                    switch (_ActiveShift)
                    {
                        // Page 0 is the unshifted state. It is also where SetShiftState leaves the
                        // selector after any ordinary command.
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T0);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T0);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T0);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T0);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T0);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T0);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T0);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T0);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T0);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T0);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T0);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T0);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T0);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T0);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T0);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T0);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T0);
                            break;
                        // Reached only when outside code has stored a value other than 0 to 16 in
                        // the public _ActiveShift, such as -1 or 17. Such values read the Main
                        // page, and if the parse succeeds, SetShiftState then replaces the stray
                        // value with 0 or a shift number.
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T0);
                            break;
                    }
                    break;
                // Each remaining key branch mirrors the one for "0". Adding a page would need a
                // new case in every one of the sixteen inner switches, plus a field in Map and a
                // case in SetShiftState, or the new page could never be reached.
                case "1":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T1);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T1);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T1);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T1);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T1);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T1);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T1);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T1);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T1);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T1);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T1);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T1);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T1);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T1);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T1);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T1);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T1);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T1);
                            break;
                    }
                    break;
                case "2":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T2);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T2);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T2);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T2);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T2);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T2);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T2);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T2);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T2);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T2);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T2);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T2);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T2);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T2);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T2);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T2);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T2);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T2);
                            break;
                    }
                    break;
                case "3":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T3);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T3);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T3);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T3);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T3);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T3);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T3);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T3);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T3);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T3);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T3);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T3);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T3);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T3);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T3);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T3);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T3);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T3);
                            break;
                    }
                    break;
                case "4":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T4);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T4);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T4);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T4);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T4);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T4);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T4);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T4);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T4);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T4);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T4);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T4);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T4);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T4);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T4);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T4);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T4);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T4);
                            break;
                    }
                    break;
                case "5":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T5);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T5);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T5);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T5);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T5);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T5);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T5);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T5);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T5);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T5);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T5);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T5);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T5);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T5);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T5);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T5);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T5);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T5);
                            break;
                    }
                    break;
                case "6":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T6);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T6);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T6);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T6);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T6);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T6);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T6);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T6);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T6);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T6);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T6);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T6);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T6);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T6);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T6);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T6);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T6);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T6);
                            break;
                    }
                    break;
                case "7":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T7);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T7);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T7);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T7);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T7);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T7);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T7);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T7);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T7);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T7);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T7);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T7);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T7);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T7);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T7);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T7);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T7);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T7);
                            break;
                    }
                    break;
                // Same lookup for key 8. A whole page absent from the JSON leaves its ToneMapping
                // with all null strings, so every key on that page throws and yields Unknown while
                // the shift stays active.
                case "8":
                    switch(_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T8);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T8);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T8);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T8);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T8);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T8);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T8);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T8);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T8);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T8);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T8);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T8);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T8);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T8);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T8);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T8);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T8);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T8);
                            break;
                    }
                    break;
                // Key 9 is the last digit branch; the non-digit keys below read named fields
                // instead of numbered ones.
                case "9":
                    switch(_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T9);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.T9);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.T9);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.T9);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.T9);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.T9);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.T9);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.T9);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.T9);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.T9);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.T9);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.T9);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.T9);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.T9);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.T9);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.T9);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.T9);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.T9);
                            break;
                    }
                    break;
                // The star key reads the Star field rather than a numbered one, so the JSON entry
                // for it must be named "Star" (in any case).
                case "*":
                    switch(_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.Star);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.Star);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.Star);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.Star);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.Star);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.Star);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.Star);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.Star);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.Star);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.Star);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.Star);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.Star);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.Star);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.Star);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.Star);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.Star);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.Star);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.Star);
                            break;
                    }
                    break;
                // The pound key "#" reads the Pound field, so its JSON entry must be named
                // "Pound".
                case "#":
                    switch(_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.Pound);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.Pound);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.Pound);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.Pound);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.Pound);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.Pound);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.Pound);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.Pound);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.Pound);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.Pound);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.Pound);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.Pound);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.Pound);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.Pound);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.Pound);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.Pound);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.Pound);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.Pound);
                            break;
                    }
                    break;
                // Letter keys match only the upper-case strings "A" to "D". A lower-case "a" falls
                // through every case and returns Unknown, with the page reset to Main.
                case "A":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.A);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.A);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.A);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.A);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.A);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.A);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.A);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.A);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.A);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.A);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.A);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.A);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.A);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.A);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.A);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.A);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.A);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.A);
                            break;
                    }
                    break;
                case "B":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.B);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.B);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.B);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.B);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.B);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.B);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.B);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.B);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.B);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.B);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.B);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.B);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.B);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.B);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.B);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.B);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.B);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.B);
                            break;
                    }
                    break;
                case "C":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.C);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.C);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.C);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.C);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.C);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.C);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.C);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.C);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.C);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.C);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.C);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.C);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.C);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.C);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.C);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.C);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.C);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.C);
                            break;
                    }
                    break;
                // Last key branch. The outer switch has no default case, so any unmatched tone
                // goes straight to SetShiftState with toneCmd still Unknown.
                case "D":
                    switch (_ActiveShift)
                    {
                        case 0:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.D);
                            break;
                        case 1:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift1.D);
                            break;
                        case 2:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift2.D);
                            break;
                        case 3:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift3.D);
                            break;
                        case 4:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift4.D);
                            break;
                        case 5:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift5.D);
                            break;
                        case 6:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift6.D);
                            break;
                        case 7:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift7.D);
                            break;
                        case 8:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift8.D);
                            break;
                        case 9:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift9.D);
                            break;
                        case 10:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift10.D);
                            break;
                        case 11:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift11.D);
                            break;
                        case 12:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift12.D);
                            break;
                        case 13:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift13.D);
                            break;
                        case 14:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift14.D);
                            break;
                        case 15:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift15.D);
                            break;
                        case 16:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Shift16.D);
                            break;
                        default:
                            toneCmd = (Cmd)Enum.Parse(typeof(Cmd), toneMap.Main.D);
                            break;
                    }
                    break;
            }
            // Runs only when no parse above threw. It comes after the lookup so that the shift
            // chosen by this tone applies to the next tone, not to this one.
            SetShiftState(toneCmd);
            // Shift results are returned too, so callers also see Cmd.ShiftN values, not only the
            // commands those shifts lead to.
            return toneCmd;
        }
        #endregion

        #region Structs
        #region MapStruct
        /// <summary>
        /// Root of the JSON document. Its single field is filled from the top-level "ToneMap"
        /// property, so a document that puts the page objects at the top level, without that
        /// wrapper, leaves every page empty and every lookup Unknown.
        /// </summary>
        private struct MapStruct
        {
            public Map ToneMap;
        }
        #endregion
        #region ToneMapping
        /// <summary>
        /// One page of the table. Each field holds the name of a Cmd member for one key, or null
        /// when the JSON did not give that key. Names are parsed on each lookup rather than once in
        /// Load, so a misspelt name only shows up as Unknown when that key is pressed on that page.
        /// </summary>
        private struct ToneMapping
        {
            /// <summary>
            /// T0 to T9 serve the digit keys "0" to "9" respectively.
            /// </summary>
            public string T0;
            public string T1;
            public string T2;
            public string T3;
            public string T4;
            public string T5;
            public string T6;
            public string T7;
            public string T8;
            public string T9;
            /// <summary>
            /// Star serves "*", and Pound below serves "#".
            /// </summary>
            public string Star;
            public string Pound;
            /// <summary>
            /// A to D serve the upper-case letter keys of the same names.
            /// </summary>
            public string A;
            public string B;
            public string C;
            public string D;
        }
        #endregion
        #region Map
        /// <summary>
        /// The full table: Main plus Shift1 to Shift16, seventeen pages in all, selected by
        /// _ActiveShift values 0 to 16. Being a struct of structs, the whole table is copied on
        /// assignment and when passed to ProcessCmd.
        /// </summary>
        private struct Map
        {
            /// <summary>
            /// Filled from a "Name" property inside the JSON ToneMap object. It is separate from
            /// this class's Name property, which Load does not set from it.
            /// </summary>
            public string Name;
            /// <summary>
            /// Page read when _ActiveShift is 0, or when it holds a value outside 1 to 16.
            /// </summary>
            public ToneMapping Main;
            /// <summary>
            /// Shift1 to Shift16 are each read when _ActiveShift holds the matching number, which
            /// SetShiftState sets after a Cmd.ShiftN result.
            /// </summary>
            public ToneMapping Shift1;
            public ToneMapping Shift2;
            public ToneMapping Shift3;
            public ToneMapping Shift4;
            public ToneMapping Shift5;
            public ToneMapping Shift6;
            public ToneMapping Shift7;
            public ToneMapping Shift8;
            public ToneMapping Shift9;
            public ToneMapping Shift10;
            public ToneMapping Shift11;
            public ToneMapping Shift12;
            public ToneMapping Shift13;
            public ToneMapping Shift14;
            public ToneMapping Shift15;
            /// <summary>
            /// Highest page. More pages would need matching changes in Cmd, SetShiftState and every
            /// inner switch of ProcessCmd.
            /// </summary>
            public ToneMapping Shift16;
        }
        #endregion
        #endregion


    }
}
