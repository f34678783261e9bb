/*
 * Builds an EdRcOut snapshot of one registration card fetched through EApi by its ISN. It copies
 * the card's scalar fields first, then fills related data piece by piece: security, correspondents
 * or person signs depending on the card kind, document group, addresses, links, rubrics, files
 * with their signatures, and additional properties. Most sections sit in their own try/catch that
 * logs and moves on, so a failing section stays empty or partial while the card is still returned.
 * A missing card, or an exception that escapes those inner blocks, yields null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EApi;

namespace DeloProvider
{
    public static partial class EosLogic
    {
        /// <summary>
        /// Returns null when no card matches the ISN or when an error reaches the outer handler;
        /// otherwise returns a card whose collections may be incomplete.
        /// </summary>
        public static EdRcOut GetEdRcOut(int isn)
        {
            // Used only in the non-outgoing branch below.
            CorrespCollection correspCollection;

            // The query has a single filter, the card ISN passed as a string, and the returned
            // object is used as the card; a null result ends the method at once.
            object oCard = ApiQueries.GetFirstItem(new Dictionary<string, string>() { { "Rc.ISN", isn.ToString() } });
            if (oCard == null) return null;

            try
            {
                // Casting an int to an enum does not validate it, so an unknown kind number still
                // produces an RcType value without throwing.
                RcType type = (RcType)Convert.ToInt32(((dynamic)oCard)._ObjectKind);

                // These scalar reads have no inner handler, so a failed conversion here goes to
                // the outer catch and the method returns null.
                EdRcOut card = new EdRcOut(Convert.ToInt32(((dynamic)oCard).Isn), type)
                {
                    CardReg = new EdCardIndex(((dynamic)oCard).CardReg),
                    RegNum = Convert.ToString(((dynamic)oCard).RegNum),
                    DocDate = Convert.ToDateTime(((dynamic)oCard).DocDate),
                    Contents = Convert.ToString(((dynamic)oCard).Contents),
                    Note = Convert.ToString(((dynamic)oCard).Note),
                    Consist = Convert.ToString(((dynamic)oCard).Consist),
                    Specimen = Convert.ToString(((dynamic)oCard).Specimen),
                };

                try
                {
                    // The as-cast yields null when the property is not an EApi.Security, and then
                    // Security is left unset.
                    Security sc = ((dynamic)oCard).Security as global::EApi.Security;
                    if (sc != null)
                    {
                        card.Security = new EdSecurity(Convert.ToInt32(((dynamic)sc).Isn))
                        {
                            Name = Convert.ToString(((dynamic)sc).Name),
                            Note = Convert.ToString(((dynamic)sc).Note)
                        };
                    }
                }
                catch (Exception exc)
                {
                    Logger.WriteMessage("Security: " + exc.Message, "GetEdRcOut");
                }

                try
                {
                    // Correspondents are read only for non-outgoing cards; outgoing cards get
                    // person signs in the block further down instead.
                    if (type != RcType.Исходящий)
                    {
                        correspCollection = (((dynamic)oCard).Corresp as CorrespCollection);
                        IEnumerator enumerator;
                        if (correspCollection != null)
                        {
                            // The enumerator is handled by hand, and the finally block disposes it
                            // when it is IDisposable, as a foreach would.
                            enumerator = correspCollection.GetEnumerator();

                            try
                            {
                                while (enumerator.MoveNext())
                                {
                                    Correspondent crpd = (Correspondent)enumerator.Current;
                                    // A correspondent that fails to convert is logged and skipped,
                                    // and the loop continues; a failure in the enumeration itself
                                    // reaches the catch below and keeps the correspondents added
                                    // so far.
                                    try
                                    {
                                        EdCorresp corresp = new EdCorresp(Convert.ToInt32(((dynamic)crpd).Isn))
                                        {
                                            Sign = Convert.ToString(((dynamic)crpd).Sign)
                                        };
                                        // A correspondent without an Organiz object is still
                                        // added, just with no organisation.
                                        Organiz organiz = ((dynamic)crpd).Organiz as Organiz;
                                        if (organiz != null)
                                        {
                                            corresp.Organiz = new EdOrganiz(Convert.ToInt32(((dynamic)organiz).Isn))
                                            {
                                                Name = Convert.ToString(((dynamic)organiz).Name)
                                            };
                                        }
                                        card._Corresps.Add(corresp);
                                    }
                                    catch (Exception exp)
                                    {
                                        Logger.WriteMessage("Corresp: " + exp.Message, "GetEdRcOut");
                                    }
                                }
                            }
                            finally
                            {
                                (enumerator as IDisposable)?.Dispose();
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    Logger.WriteMessage("Corresps: " + exp.Message, "GetEdRcOut");
                }
                // This read is outside any inner try, so an exception here reaches the outer catch
                // and discards the whole card.
                DocGroup docGrp = ((dynamic)oCard).DocGroup as DocGroup;
                if (docGrp != null)
                {
                    try
                    {
                        // RcKind is cast straight from the group's value; a failure in either
                        // field leaves DocGroup unset.
                        card.DocGroup = new EdDocGroup(Convert.ToInt32(((dynamic)docGrp).Isn))
                        {
                            DCode = Convert.ToString(((dynamic)docGrp).DCode),
                            RcKind = (RcType)((dynamic)docGrp).RcKind
                        };
                    }
                    catch (Exception exc)
                    {
                        Logger.WriteMessage("DocGroup: " + exc.Message, "GetEdRcOut");
                    }
                }
                if (type == RcType.Исходящий)
                {
                    try
                    {
                        // The explicit cast throws when the object is not an RcOut, which the
                        // catch logs, leaving PersonSigns empty.
                        EApi.RcOut rcOut = (EApi.RcOut)((dynamic)oCard);
                        foreach (Signs sign in rcOut.Personsigns)
                        {
                            EdSign edSign = new EdSign(Convert.ToInt32(sign.Isn));
                            // A signer whose Who_sign is not a Department is still added, with
                            // Who_sign left unset.
                            Department dep = sign.Who_sign as Department;
                            if (dep != null)
                            {
                                edSign.Who_sign = new EdDepartment(Convert.ToInt32(dep.Isn))
                                {
                                    Surname = Convert.ToString(dep.Surname)
                                };
                            }
                            card._PersonSigns.Add(edSign);
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.WriteMessage("PersonSigns: " + exc.Message, "GetEdRcOut");
                    }
                }

                // Only the per-address construction is guarded; an error while enumerating the
                // collection itself reaches the outer catch.
                AddressesCollection addresses = ((dynamic)oCard).Addr as AddressesCollection;
                if (addresses != null)
                {
                    foreach (Addr addr in addresses)
                    {
                        try
                        {
                            card._Addresses.Add(new EdAddresse(addr));
                        }
                        catch (Exception exc)
                        {
                            Logger.WriteMessage("Addresses: " + exc.Message, "GetEdRcOut");
                        }
                    }
                }

                LinksCollection links = ((dynamic)oCard).LinkRef as LinksCollection;
                if (links != null)
                {
                    foreach (LinkRef linkRef in links)
                    {
                        try
                        {
                            // The second argument is the ISN of the linked card reached through
                            // RcLink; if RcLink is null the member access throws and this link is
                            // skipped.
                            EdLinkCard link = new EdLinkCard(Convert.ToInt32(((dynamic)linkRef).Isn), Convert.ToInt32(((dynamic)linkRef).RcLink.Isn));
                            Link typeLink = linkRef.TypeLink as Link;
                            if (typeLink != null)
                            {
                                link.TypeLink = new EdLink(Convert.ToInt32(((dynamic)typeLink).Isn));
                            }
                            link.RcKind = Convert.ToString(((dynamic)linkRef).RcKind);
                            card._LinkRefs.Add(link);
                        }
                        catch (Exception exc)
                        {
                            Logger.WriteMessage("Corresp: " + exc.Message, "GetEdRcOut");
                        }
                    }
                }

                // FillRubrics has no handler around it here, so any exception it lets through ends
                // the method with null.
                FillRubrics(ref card, (dynamic)oCard);
                try
                {
                    // One handler covers every file and signature, so the first error stops the
                    // loop. Files added earlier are kept, and the file in progress is dropped
                    // because it is added only after all its signatures.
                    foreach (Files file in ((dynamic)oCard).Files)
                    {
                        EdFile rfile = new EdFile(Convert.ToInt32(((dynamic)file).Isn), Convert.ToInt32(card.Isn))
                        {
                            Name = Convert.ToString(((dynamic)file).Name),
                            Descript = Convert.ToString(((dynamic)file).Descript),
                            Date_CR = Convert.ToDateTime(((dynamic)file).Date_CR)
                        };
                        foreach (FileEDS fileEDS in ((dynamic)file).EDS)
                        {
                            // Each signature records the card ISN and the owning file ISN
                            // alongside its own ISN.
                            EdEds eds = new EdEds(Convert.ToInt32(((dynamic)fileEDS).Isn), Convert.ToInt32(card.Isn), Convert.ToInt32(((dynamic)file).Isn))
                            {
                                Certificate_Owner = Convert.ToString(((dynamic)fileEDS).Certificate_Owner)
                            };
                            // SignKind is filled only when present; otherwise the signature keeps
                            // no kind.
                            if (((dynamic)fileEDS).SignKind != null)
                            {
                                SignKind signKind = ((dynamic)fileEDS).SignKind;
                                eds.SignKind = new EdSignKind(Convert.ToInt32(((dynamic)signKind).Isn))
                                {
                                    Name = Convert.ToString(((dynamic)signKind).Name),
                                    SignText = Convert.ToString(((dynamic)signKind).SignText)
                                };
                            }
                            DateTime dateTime;
                            // The date goes through a string and TryParse, so an empty or
                            // unparsable value leaves SignDate null instead of throwing.
                            if (DateTime.TryParse(Convert.ToString(((dynamic)fileEDS).SignDate), out dateTime))
                            {
                                eds.SignDate = new DateTime?(dateTime);
                            }
                            rfile._EDSes.Add(eds);
                        }
                        card._Files.Add(rfile);
                    }
                }
                catch (Exception exc)
                {
                    Logger.WriteMessage("Files: " + exc.Message, "GetEdRcOut");
                }

                try
                {
                    // Each EdAddProp gets the card object as well as the property itself.
                    foreach (AddProp addProp in ((dynamic)oCard).AddProps)
                        card._AddProps.Add(new EdAddProp((dynamic)oCard, addProp));
                }
                catch (Exception exc)
                {
                    Logger.WriteMessage("AddProps: " + exc.Message, "GetEdRcOut");
                }

                // Reached even when some sections failed, since their errors were only logged.
                return card;
            }
            catch (Exception exc)
            {
                // Catches failures from the scalar fields, the DocGroup read, collection
                // enumeration outside item handlers, and FillRubrics.
                Logger.WriteMessage(exc.Message, "GetEdRcOut");
                return null;
            }
        }
    }
}
