/*
 * Reads a text file of alternating code and value lines into a list of string dictionaries, one
 * per entity, and turns their color entries into RGB bytes. Load first scans the pairs before the
 * entities marker and collects per-layer values into LayerD records keyed by layer name. It then
 * groups each later pair into the current entity dictionary. When an entity is closed, SetColor
 * copies its layer's values into it unless the entity already carries its own. FindColor works on
 * those dictionaries afterwards, choosing ColorIndex or TrueColor by which key is present, with
 * white as the fallback; no static state is kept between calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Cymemex
{
    public class DXF
    {
        /// <summary>
        /// Values gathered for one layer while scanning the pairs before the entities marker; an
        /// empty string in either field means no pair supplied it, and SetColor then skips that
        /// field. Being a struct, a LayerD passed to Layers.Add is stored as a copy, so later edits
        /// to the local record do not reach the dictionary.
        /// </summary>
        private struct LayerD
        {
            /// <summary>
            /// Set from the value whose code equals DXFStrings.Get(2420) inside a layer record.
            /// </summary>
            public string V62;
            /// <summary>
            /// Set from the value whose code equals DXFStrings.Get(2428) inside a layer record.
            /// </summary>
            public string V420;

            public LayerD(string va, string vb)
            {
                this.V62 = va;
                this.V420 = vb;
            }
        }

        /// <summary>
        /// Returns one dictionary per entity, mapping each code to its value. A missing file yields
        /// an empty list instead of an exception. Lines are consumed two at a time, a code line
        /// then a value line, both trimmed, so the file must keep that strict pairing for codes and
        /// values to line up.
        /// </summary>
        public static List<Dictionary<string, string>> Load(string file)
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            FileInfo fileInfo = new FileInfo(file);
            if (!fileInfo.Exists)
            {
                return list;
            }
            // Filled only before the entities marker and read only by SetColor; layerName and
            // layer hold the record currently being built.
            Dictionary<string, LayerD> Layers = new Dictionary<string, LayerD>();
            string layerName = "";
            LayerD layer = new LayerD("", "");
            // The encoding name comes from DXFStrings.Get(2358); the reader is disposed when the
            // using block ends, including on the early break.
            using (StreamReader streamReader = new StreamReader(file, Encoding.GetEncoding(DXFStrings.Get(2358))))
            {
                // inEntities and beforeEntities switch together exactly once, at the entities
                // marker, so the layer scan and the entity grouping never run on the same pair.
                bool inEntities = false;
                bool beforeEntities = true;
                Dictionary<string, string> entity = null;
                while (!streamReader.EndOfStream)
                {
                    string code = streamReader.ReadLine().Trim();
                    string value = streamReader.ReadLine().Trim();
                    if (beforeEntities)
                    {
                        // Reaching the entities marker ends the layer scan; a layer record still
                        // pending here, with no ENDTAB seen, is not stored. The marker pair itself
                        // is skipped so it never lands in an entity.
                        if (value == DXFStrings.Get(2374))
                        {
                            inEntities = true;
                            beforeEntities = false;
                            continue;
                        }
                        // Start of a new layer record: the previous one, if named and not already
                        // stored, is saved first, so with duplicate names the first record wins
                        // and later ones are dropped.
                        if (value == DXFStrings.Get(2394))
                        {
                            if (layerName != "" && !Layers.ContainsKey(layerName))
                            {
                                Layers.Add(layerName, layer);
                            }
                            // A provisional name that lets the check below collect the following
                            // pairs into this record until the pair whose code equals
                            // DXFStrings.Get(2414) replaces it with the real name.
                            layerName = DXFStrings.Get(2408);
                            layer = new LayerD("", "");
                            continue;
                        }
                        if (value == "ENDTAB")
                        {
                            // Same save rule as at a record start; clearing layerName afterwards
                            // stops any further pairs from being written into the finished record
                            // until the next record start.
                            if (layerName != "" && !Layers.ContainsKey(layerName))
                            {
                                Layers.Add(layerName, layer);
                            }
                            layerName = "";
                            continue;
                        }
                        if (layerName != "")
                        {
                            if (code != null)
                            {
                                // The name pair renames the record; the two color codes fill its
                                // fields, and any other code inside the record is ignored.
                                if (!(code == DXFStrings.Get(2414)))
                                {
                                    if (code == DXFStrings.Get(2420))
                                    {
                                        layer.V62 = value;
                                    }
                                    else if (code == DXFStrings.Get(2428))
                                    {
                                        layer.V420 = value;
                                    }
                                }
                                else
                                {
                                    layerName = value;
                                }
                            }
                        }
                    }
                    // Pairs before the marker stop here, so layer data never enters an entity
                    // dictionary.
                    if (!inEntities)
                    {
                        continue;
                    }
                    // A code equal to DXFStrings.Get(2454) closes the current entity: it is
                    // completed by SetColor and appended, then a fresh dictionary collects the
                    // pairs that follow, this pair included.
                    if (code == DXFStrings.Get(2454))
                    {
                        if (entity != null)
                        {
                            SetColor(ref Layers, ref entity);
                            list.Add(entity);
                        }
                        entity = new Dictionary<string, string>();
                    }
                    // The end value stops reading. Because the flush above runs first, a
                    // terminating pair whose code also equals DXFStrings.Get(2454) has already
                    // stored the previous entity. Otherwise the entity in progress is not added,
                    // just as when the file ends without this value.
                    if (value == DXFStrings.Get(2438))
                    {
                        break;
                    }
                    // A repeated code in one entity keeps all values in order: values A then B
                    // under the same code become A, the separator from DXFStrings.Get(2460), then
                    // B, in a single string.
                    if (entity.ContainsKey(code))
                    {
                        entity[code] = entity[code] + DXFStrings.Get(2460) + value;
                    }
                    else
                    {
                        entity.Add(code, value);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Completes an entity in place from its layer's record, so Load must call it before the
        /// entity is added to the result. It returns early, leaving the entity as read, when the
        /// entity has its own entry under DXFStrings.Get(2466), or has an index entry of 255 or
        /// less, or names a layer that was never stored.
        /// </summary>
        private static void SetColor(ref Dictionary<string, LayerD> LayerS, ref Dictionary<string, string> EV)
        {
            if (EV.ContainsKey(DXFStrings.Get(2466)))
            {
                return;
            }
            // The value is read through the key from DXFStrings.Get(2484) and parsed as an int;
            // int.Parse throws on non-numeric text. An index above 255 falls through, so the
            // layer's values are applied.
            if (EV.ContainsKey(DXFStrings.Get(2476)))
            {
                int index = int.Parse(EV[DXFStrings.Get(2484)]);
                if (index <= 255)
                {
                    return;
                }
            }
            // The entity's layer name is read with the indexer, which throws KeyNotFoundException
            // if the entity lacks this entry.
            string key = EV[DXFStrings.Get(2492)];
            if (!LayerS.ContainsKey(key))
            {
                return;
            }
            LayerD layerD = LayerS[key];
            // The existing entry is removed before adding, since Dictionary.Add throws on a key
            // that is already present; the layer value then replaces whatever the entity had.
            if (layerD.V62 != "")
            {
                if (EV.ContainsKey(DXFStrings.Get(2498)))
                {
                    EV.Remove(DXFStrings.Get(2506));
                }
                EV.Add(DXFStrings.Get(2514), layerD.V62);
            }
            // Copied only when the layer record had this value; an empty field leaves the entity
            // unchanged.
            if (layerD.V420 != "")
            {
                EV.Add(DXFStrings.Get(2522), layerD.V420);
            }
        }

        /// <summary>
        /// Gives the entry under DXFStrings.Get(2532) priority over the one under
        /// DXFStrings.Get(2548); an entity with neither is white (255, 255, 255). For example, an
        /// index value of "3" goes through ColorIndex(3) and yields the bytes 0, 255, 0.
        /// </summary>
        public static Color3ub FindColor(Dictionary<string, string> e)
        {
            Color3ub result;
            if (e.ContainsKey(DXFStrings.Get(2532)))
            {
                // int.Parse throws FormatException on text that is not an integer; out-of-range
                // numbers are handled by ColorIndex.
                int i = int.Parse(e[DXFStrings.Get(2540)]);
                result = new Color3ub(ColorIndex(i));
            }
            else if (e.ContainsKey(DXFStrings.Get(2548)))
            {
                result = new Color3ub(TrueColor(e[DXFStrings.Get(2558)]));
            }
            else
            {
                result = new Color3ub(255, 255, 255);
            }
            return result;
        }

        /// <summary>
        /// Maps an index to three bytes. Any index below 1 or above 255 returns 255, 255, 255, so
        /// the lookup at the end never fails: the table has a key for each index from 1 to 255. For
        /// example, ColorIndex(250) returns 0, 0, 0 and ColorIndex(300) returns 255, 255, 255.
        /// </summary>
        public static byte[] ColorIndex(int i)
        {
            if (i < 1)
            {
                return new byte[]{255, 255, 255};
            }
            if (i > 255)
            {
                return new byte[]{255, 255, 255};
            }
            // The table is built anew on every call, and the returned array is the one stored in
            // it, so a caller may modify it freely without affecting later calls.
            Dictionary<int, byte[]> colors = new Dictionary<int, byte[]>();
            colors.Add(1, new byte[]{255, 0, 0});
            colors.Add(2, new byte[]{255, 255, 0});
            colors.Add(3, new byte[]{0, 255, 0});
            colors.Add(4, new byte[]{0, 255, 255});
            colors.Add(5, new byte[]{0, 0, 255});
            colors.Add(6, new byte[]{255, 0, 255});
            colors.Add(7, new byte[]{255, 255, 255});
            colors.Add(8, new byte[]{128, 128, 128});
            colors.Add(9, new byte[]{192, 192, 192});
            colors.Add(10, new byte[]{255, 0, 0});
            colors.Add(11, new byte[]{255, 127, 127});
            colors.Add(12, new byte[]{165, 0, 0});
            colors.Add(13, new byte[]{165, 82, 82});
            colors.Add(14, new byte[]{127, 0, 0});
            colors.Add(15, new byte[]{127, 63, 63});
            colors.Add(16, new byte[]{76, 0, 0});
            colors.Add(17, new byte[]{76, 38, 38});
            colors.Add(18, new byte[]{38, 0, 0});
            colors.Add(19, new byte[]{38, 19, 19});
            colors.Add(20, new byte[]{255, 63, 0});
            colors.Add(21, new byte[]{255, 159, 127});
            colors.Add(22, new byte[]{165, 41, 0});
            colors.Add(23, new byte[]{165, 103, 82});
            colors.Add(24, new byte[]{127, 31, 0});
            colors.Add(25, new byte[]{127, 79, 63});
            colors.Add(26, new byte[]{76, 19, 0});
            colors.Add(27, new byte[]{76, 47, 38});
            colors.Add(28, new byte[]{38, 9, 0});
            colors.Add(29, new byte[]{38, 23, 19});
            colors.Add(30, new byte[]{255, 127, 0});
            colors.Add(31, new byte[]{255, 191, 127});
            colors.Add(32, new byte[]{165, 82, 0});
            colors.Add(33, new byte[]{165, 124, 82});
            colors.Add(34, new byte[]{127, 63, 0});
            colors.Add(35, new byte[]{127, 95, 63});
            colors.Add(36, new byte[]{76, 38, 0});
            colors.Add(37, new byte[]{76, 57, 38});
            colors.Add(38, new byte[]{38, 19, 0});
            colors.Add(39, new byte[]{38, 28, 19});
            colors.Add(40, new byte[]{255, 191, 0});
            colors.Add(41, new byte[]{255, 223, 127});
            colors.Add(42, new byte[]{165, 124, 0});
            colors.Add(43, new byte[]{165, 145, 82});
            colors.Add(44, new byte[]{127, 95, 0});
            colors.Add(45, new byte[]{127, 111, 63});
            colors.Add(46, new byte[]{76, 57, 0});
            colors.Add(47, new byte[]{76, 66, 38});
            colors.Add(48, new byte[]{38, 28, 0});
            colors.Add(49, new byte[]{38, 33, 19});
            colors.Add(50, new byte[]{255, 255, 0});
            colors.Add(51, new byte[]{255, 255, 127});
            colors.Add(52, new byte[]{165, 165, 0});
            colors.Add(53, new byte[]{165, 165, 82});
            colors.Add(54, new byte[]{127, 127, 0});
            colors.Add(55, new byte[]{127, 127, 63});
            colors.Add(56, new byte[]{76, 76, 0});
            colors.Add(57, new byte[]{76, 76, 38});
            colors.Add(58, new byte[]{38, 38, 0});
            colors.Add(59, new byte[]{38, 38, 19});
            colors.Add(60, new byte[]{191, 255, 0});
            colors.Add(61, new byte[]{223, 255, 127});
            colors.Add(62, new byte[]{124, 165, 0});
            colors.Add(63, new byte[]{145, 165, 82});
            colors.Add(64, new byte[]{95, 127, 0});
            colors.Add(65, new byte[]{111, 127, 63});
            colors.Add(66, new byte[]{57, 76, 0});
            colors.Add(67, new byte[]{66, 76, 38});
            colors.Add(68, new byte[]{28, 38, 0});
            colors.Add(69, new byte[]{33, 38, 19});
            colors.Add(70, new byte[]{127, 255, 0});
            colors.Add(71, new byte[]{191, 255, 127});
            colors.Add(72, new byte[]{82, 165, 0});
            colors.Add(73, new byte[]{124, 165, 82});
            colors.Add(74, new byte[]{63, 127, 0});
            colors.Add(75, new byte[]{95, 127, 63});
            colors.Add(76, new byte[]{38, 76, 0});
            colors.Add(77, new byte[]{57, 76, 38});
            colors.Add(78, new byte[]{19, 38, 0});
            colors.Add(79, new byte[]{28, 38, 19});
            colors.Add(80, new byte[]{63, 255, 0});
            colors.Add(81, new byte[]{159, 255, 127});
            colors.Add(82, new byte[]{41, 165, 0});
            colors.Add(83, new byte[]{103, 165, 82});
            colors.Add(84, new byte[]{31, 127, 0});
            colors.Add(85, new byte[]{79, 127, 63});
            colors.Add(86, new byte[]{19, 76, 0});
            colors.Add(87, new byte[]{47, 76, 38});
            colors.Add(88, new byte[]{9, 38, 0});
            colors.Add(89, new byte[]{23, 38, 19});
            colors.Add(90, new byte[]{0, 255, 0});
            colors.Add(91, new byte[]{127, 255, 127});
            colors.Add(92, new byte[]{0, 165, 0});
            colors.Add(93, new byte[]{82, 165, 82});
            colors.Add(94, new byte[]{0, 127, 0});
            colors.Add(95, new byte[]{63, 127, 63});
            colors.Add(96, new byte[]{0, 76, 0});
            colors.Add(97, new byte[]{38, 76, 38});
            colors.Add(98, new byte[]{0, 38, 0});
            colors.Add(99, new byte[]{19, 38, 19});
            colors.Add(100, new byte[]{0, 255, 63});
            colors.Add(101, new byte[]{127, 255, 159});
            colors.Add(102, new byte[]{0, 165, 41});
            colors.Add(103, new byte[]{82, 165, 103});
            colors.Add(104, new byte[]{0, 127, 31});
            colors.Add(105, new byte[]{63, 127, 79});
            colors.Add(106, new byte[]{0, 76, 19});
            colors.Add(107, new byte[]{38, 76, 47});
            colors.Add(108, new byte[]{0, 38, 9});
            colors.Add(109, new byte[]{19, 38, 23});
            colors.Add(110, new byte[]{0, 255, 127});
            colors.Add(111, new byte[]{127, 255, 191});
            colors.Add(112, new byte[]{0, 165, 82});
            colors.Add(113, new byte[]{82, 165, 124});
            colors.Add(114, new byte[]{0, 127, 63});
            colors.Add(115, new byte[]{63, 127, 95});
            colors.Add(116, new byte[]{0, 76, 38});
            colors.Add(117, new byte[]{38, 76, 57});
            colors.Add(118, new byte[]{0, 38, 19});
            colors.Add(119, new byte[]{19, 38, 28});
            colors.Add(120, new byte[]{0, 255, 191});
            colors.Add(121, new byte[]{127, 255, 223});
            colors.Add(122, new byte[]{0, 165, 124});
            colors.Add(123, new byte[]{82, 165, 145});
            colors.Add(124, new byte[]{0, 127, 95});
            colors.Add(125, new byte[]{63, 127, 111});
            colors.Add(126, new byte[]{0, 76, 57});
            colors.Add(127, new byte[]{38, 76, 66});
            colors.Add(128, new byte[]{0, 38, 28});
            colors.Add(129, new byte[]{19, 38, 33});
            colors.Add(130, new byte[]{0, 255, 255});
            colors.Add(131, new byte[]{127, 255, 255});
            colors.Add(132, new byte[]{0, 165, 165});
            colors.Add(133, new byte[]{82, 165, 165});
            colors.Add(134, new byte[]{0, 127, 127});
            colors.Add(135, new byte[]{63, 127, 127});
            colors.Add(136, new byte[]{0, 76, 76});
            colors.Add(137, new byte[]{38, 76, 76});
            colors.Add(138, new byte[]{0, 38, 38});
            colors.Add(139, new byte[]{19, 38, 38});
            colors.Add(140, new byte[]{0, 191, 255});
            colors.Add(141, new byte[]{127, 223, 255});
            colors.Add(142, new byte[]{0, 124, 165});
            colors.Add(143, new byte[]{82, 145, 165});
            colors.Add(144, new byte[]{0, 95, 127});
            colors.Add(145, new byte[]{63, 111, 127});
            colors.Add(146, new byte[]{0, 57, 76});
            colors.Add(147, new byte[]{38, 66, 76});
            colors.Add(148, new byte[]{0, 28, 38});
            colors.Add(149, new byte[]{19, 33, 38});
            colors.Add(150, new byte[]{0, 127, 255});
            colors.Add(151, new byte[]{127, 191, 255});
            colors.Add(152, new byte[]{0, 82, 165});
            colors.Add(153, new byte[]{82, 124, 165});
            colors.Add(154, new byte[]{0, 63, 127});
            colors.Add(155, new byte[]{63, 95, 127});
            colors.Add(156, new byte[]{0, 38, 76});
            colors.Add(157, new byte[]{38, 57, 76});
            colors.Add(158, new byte[]{0, 19, 38});
            colors.Add(159, new byte[]{19, 28, 38});
            colors.Add(160, new byte[]{0, 63, 255});
            colors.Add(161, new byte[]{127, 159, 255});
            colors.Add(162, new byte[]{0, 41, 165});
            colors.Add(163, new byte[]{82, 103, 165});
            colors.Add(164, new byte[]{0, 31, 127});
            colors.Add(165, new byte[]{63, 79, 127});
            colors.Add(166, new byte[]{0, 19, 76});
            colors.Add(167, new byte[]{38, 47, 76});
            colors.Add(168, new byte[]{0, 9, 38});
            colors.Add(169, new byte[]{19, 23, 38});
            colors.Add(170, new byte[]{0, 0, 255});
            colors.Add(171, new byte[]{127, 127, 255});
            colors.Add(172, new byte[]{0, 0, 165});
            colors.Add(173, new byte[]{82, 82, 165});
            colors.Add(174, new byte[]{0, 0, 127});
            colors.Add(175, new byte[]{63, 63, 127});
            colors.Add(176, new byte[]{0, 0, 76});
            colors.Add(177, new byte[]{38, 38, 76});
            colors.Add(178, new byte[]{0, 0, 38});
            colors.Add(179, new byte[]{19, 19, 38});
            colors.Add(180, new byte[]{63, 0, 255});
            colors.Add(181, new byte[]{159, 127, 255});
            colors.Add(182, new byte[]{41, 0, 165});
            colors.Add(183, new byte[]{103, 82, 165});
            colors.Add(184, new byte[]{31, 0, 127});
            colors.Add(185, new byte[]{79, 63, 127});
            colors.Add(186, new byte[]{19, 0, 76});
            colors.Add(187, new byte[]{47, 38, 76});
            colors.Add(188, new byte[]{9, 0, 38});
            colors.Add(189, new byte[]{23, 19, 38});
            colors.Add(190, new byte[]{127, 0, 255});
            colors.Add(191, new byte[]{191, 127, 255});
            colors.Add(192, new byte[]{82, 0, 165});
            colors.Add(193, new byte[]{124, 82, 165});
            colors.Add(194, new byte[]{63, 0, 127});
            colors.Add(195, new byte[]{95, 63, 127});
            colors.Add(196, new byte[]{38, 0, 76});
            colors.Add(197, new byte[]{57, 38, 76});
            colors.Add(198, new byte[]{19, 0, 38});
            colors.Add(199, new byte[]{28, 19, 38});
            colors.Add(200, new byte[]{191, 0, 255});
            colors.Add(201, new byte[]{223, 127, 255});
            colors.Add(202, new byte[]{124, 0, 165});
            colors.Add(203, new byte[]{145, 82, 165});
            colors.Add(204, new byte[]{95, 0, 127});
            colors.Add(205, new byte[]{111, 63, 127});
            colors.Add(206, new byte[]{57, 0, 76});
            colors.Add(207, new byte[]{66, 38, 76});
            colors.Add(208, new byte[]{28, 0, 38});
            colors.Add(209, new byte[]{33, 19, 38});
            colors.Add(210, new byte[]{255, 0, 255});
            colors.Add(211, new byte[]{255, 127, 255});
            colors.Add(212, new byte[]{165, 0, 165});
            colors.Add(213, new byte[]{165, 82, 165});
            colors.Add(214, new byte[]{127, 0, 127});
            colors.Add(215, new byte[]{127, 63, 127});
            colors.Add(216, new byte[]{76, 0, 76});
            colors.Add(217, new byte[]{76, 38, 76});
            colors.Add(218, new byte[]{38, 0, 38});
            colors.Add(219, new byte[]{38, 19, 38});
            colors.Add(220, new byte[]{255, 0, 191});
            colors.Add(221, new byte[]{255, 127, 223});
            colors.Add(222, new byte[]{165, 0, 124});
            colors.Add(223, new byte[]{165, 82, 145});
            colors.Add(224, new byte[]{127, 0, 95});
            colors.Add(225, new byte[]{127, 63, 111});
            colors.Add(226, new byte[]{76, 0, 57});
            colors.Add(227, new byte[]{76, 38, 66});
            colors.Add(228, new byte[]{38, 0, 28});
            colors.Add(229, new byte[]{38, 19, 33});
            colors.Add(230, new byte[]{255, 0, 127});
            colors.Add(231, new byte[]{255, 127, 191});
            colors.Add(232, new byte[]{165, 0, 82});
            colors.Add(233, new byte[]{165, 82, 124});
            colors.Add(234, new byte[]{127, 0, 63});
            colors.Add(235, new byte[]{127, 63, 95});
            colors.Add(236, new byte[]{76, 0, 38});
            colors.Add(237, new byte[]{76, 38, 57});
            colors.Add(238, new byte[]{38, 0, 19});
            colors.Add(239, new byte[]{38, 19, 28});
            colors.Add(240, new byte[]{255, 0, 63});
            colors.Add(241, new byte[]{255, 127, 159});
            colors.Add(242, new byte[]{165, 0, 41});
            colors.Add(243, new byte[]{165, 82, 103});
            colors.Add(244, new byte[]{127, 0, 31});
            colors.Add(245, new byte[]{127, 63, 79});
            colors.Add(246, new byte[]{76, 0, 19});
            colors.Add(247, new byte[]{76, 38, 47});
            colors.Add(248, new byte[]{38, 0, 9});
            colors.Add(249, new byte[]{38, 19, 23});
            colors.Add(250, new byte[]{0, 0, 0});
            colors.Add(251, new byte[]{51, 51, 51});
            colors.Add(252, new byte[]{102, 102, 102});
            colors.Add(253, new byte[]{153, 153, 153});
            colors.Add(254, new byte[]{204, 204, 204});
            colors.Add(255, new byte[]{255, 255, 255});
            return colors[i];
        }

        /// <summary>
        /// Splits a packed integer into three bytes, taking the highest byte first: bits 16 to 23,
        /// then 8 to 15, then 0 to 7. For example, 16711935 gives 255, 0, 255. The casts keep only
        /// the low eight bits of each shifted value, so bits above 23 are ignored. int.Parse throws
        /// on text that is not an integer.
        /// </summary>
        public static byte[] TrueColor(string value)
        {
            int rgb = int.Parse(value);
            return new byte[] { (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb };
        }
    }
}
