/*
 * Fetches and holds the app's server data through one callback-based path: public methods resolve
 * the endpoint list with GetInterfaces, usually a token through GetToken, and then call _Request.
 * _Request answers from a JSON file named after the response type under
 * AppConfig.ServerDataDirectory unless isUpdate is true; otherwise it sends the request over the
 * network. Many resources are also kept in static (success, model) pairs, and once a pair's Key is
 * true its Get method hands back that same model object with no disk or network access until Clear
 * runs or isUpdate is passed. Actions that change server data then patch the held or cached list
 * and rewrite the matching JSON file so later cache reads agree. Callbacks can run synchronously,
 * when data is held or cached, or later from a network coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace com.sytelor {
	public sealed class ModelInfo {
		/// <summary>
		/// Each pair holds the last result for one resource: Key is the success flag and Value the
		/// response model. A Get method that finds Key true returns the pair itself, so callers
		/// share, and can change, the same model object. Failed results are stored as well, with
		/// Key false, which makes the next call fetch again.
		/// </summary>
		private static KeyValuePair<bool, InterfacesResponseModel>             _interfaces;
		private static KeyValuePair<bool, TokenResponseModel>                  _token;
		private static KeyValuePair<bool, GuestResponseModel>                  _guest;
		private static KeyValuePair<bool, TryoutResponseModel>                 _tryout;
		private static KeyValuePair<bool, UserResourceResponseModel>           _userResource;
		private static KeyValuePair<bool, OfficialResourceDirResponseModel>    _officialResourceDir;
		private static KeyValuePair<bool, RoomSceneResponseModel>              _roomScene;
		private static KeyValuePair<bool, HouseSceneResponseModel>             _houseScene;
		private static KeyValuePair<bool, GoodsClassResponseModel>             _goodsClass;
		private static KeyValuePair<bool, GoodsCommonResponseModel>            _goodsCommon;
		private static KeyValuePair<bool, PavingCategoryResponseModel>         _pavingCategory;
		private static KeyValuePair<bool, PavingTypeResponseModel>             _pavingType;
		private static KeyValuePair<bool, HouseTypeResponseModel>              _houseType;
		private static KeyValuePair<bool, StyleTypeResponseModel>              _styleType;
		private static KeyValuePair<bool, RoomTypeResponseModel>               _roomType;
		private static KeyValuePair<bool, ProductTypeResponseModel>            _productType;
		private static KeyValuePair<bool, PanoramaResponseModel>               _panorama;
		private static KeyValuePair<bool, CityResponseModel>                   _city;
		private static KeyValuePair<bool, RealEstateResponseModel>             _realEstate;
		private static KeyValuePair<bool, SeamCategoryResponseModel>           _seamCategory;
		private static KeyValuePair<bool, SeamResponseModel>                   _seam;
		private static KeyValuePair<bool, ProductFittingResponseModel>         _productFitting;
		private static KeyValuePair<bool, CasesResponseModel>                  _cases;

		/// <summary>
		/// Resets every pair to Key false and Value null, so each Get method goes back to _Request.
		/// The JSON files are not touched, so a following call without isUpdate is answered from
		/// those files when present. After Clear, GetToken no longer has a held token and takes the
		/// login path.
		/// </summary>
		public static void Clear() {
			_interfaces           = default(KeyValuePair<bool, InterfacesResponseModel>);
			_token                = default(KeyValuePair<bool, TokenResponseModel>);
			_guest                = default(KeyValuePair<bool, GuestResponseModel>);
			_tryout               = default(KeyValuePair<bool, TryoutResponseModel>);
			_userResource         = default(KeyValuePair<bool, UserResourceResponseModel>);
			_officialResourceDir  = default(KeyValuePair<bool, OfficialResourceDirResponseModel>);
			_roomScene            = default(KeyValuePair<bool, RoomSceneResponseModel>);
			_houseScene           = default(KeyValuePair<bool, HouseSceneResponseModel>);
			_goodsClass           = default(KeyValuePair<bool, GoodsClassResponseModel>);
			_goodsCommon          = default(KeyValuePair<bool, GoodsCommonResponseModel>);
			_pavingCategory       = default(KeyValuePair<bool, PavingCategoryResponseModel>);
			_pavingType           = default(KeyValuePair<bool, PavingTypeResponseModel>);
			_houseType            = default(KeyValuePair<bool, HouseTypeResponseModel>);
			_styleType            = default(KeyValuePair<bool, StyleTypeResponseModel>);
			_roomType             = default(KeyValuePair<bool, RoomTypeResponseModel>);
			_productType          = default(KeyValuePair<bool, ProductTypeResponseModel>);
			_panorama             = default(KeyValuePair<bool, PanoramaResponseModel>);
			_city                 = default(KeyValuePair<bool, CityResponseModel>);
			_realEstate           = default(KeyValuePair<bool, RealEstateResponseModel>);
			_seamCategory         = default(KeyValuePair<bool, SeamCategoryResponseModel>);
			_seam                 = default(KeyValuePair<bool, SeamResponseModel>);
			_productFitting       = default(KeyValuePair<bool, ProductFittingResponseModel>);
			_cases                = default(KeyValuePair<bool, CasesResponseModel>);
		}

		/// <summary>
		/// Holds the endpoint list every other request needs for its URL. Unless isUpdate is set,
		/// _Request returns InterfacesResponseModel.json when that file exists.
		/// </summary>
		public static void GetInterfaces(Action<KeyValuePair<bool, InterfacesResponseModel>> callback, bool isUpdate = false) {
			if (_interfaces.Key && !isUpdate) {
				if (callback != null) {
					callback(_interfaces);
				}
				return;
			}

			// The endpoint list's address comes from the APP_SERVER setting.
			var url = AppConfig.InterfacesUrl;

			_Request<InterfacesRequestModel, InterfacesResponseModel>(
				url,
				new InterfacesRequestModel(true),
				(kvp) => {
					// Stored even on failure, leaving Key false so the next call retries.
					_interfaces = kvp;
					if (callback != null) {
						callback(_interfaces);
					}
				},
				isUpdate
			);
		}

		/// <summary>
		/// Starts true so the first expired token may trigger a refresh. It is set back to true
		/// when the refresh request answers or the endpoint list for it fails.
		/// </summary>
		private static bool _isRefreshingToken = true;

		/// <summary>
		/// Uses the account and password kept by LoginInfo and never forces isUpdate.
		/// </summary>
		public static void GetToken(Action<KeyValuePair<bool, TokenResponseModel>> callback) {
			var loginInfo = LoginInfo.Read();
			GetToken(loginInfo.Account, loginInfo.Password, callback);
		}

		/// <summary>
		/// Checks run in a fixed order: offline trial-account block, expired-token refresh,
		/// held-token reuse, missing-credentials error, and only then a login request. With
		/// isUpdate true the held token is skipped and a login with the given credentials is sent
		/// past the file cache.
		/// </summary>
		public static void GetToken(string username, string password, Action<KeyValuePair<bool, TokenResponseModel>> callback, bool isUpdate = false) {
			// A held trial-account token while offline shows an alert asking for a network
			// connection and logs out when it is dismissed. The callback is not called in this
			// branch.
			if (_token.Key && !string.IsNullOrEmpty(_token.Value.access_token) && _token.Value.IsTryoutAccount() && !NetworkUtility.HasNetworkConnection) {
				PopupsManager.ShowAlert("您所使用的账号级别需要联网使用，请先连接网络！", "知道了", () => {
					ModelManager.OnLogout(true);
				});
				return;
			}

			// A refresh starts only when the held token has an access_token, reports expiry, and
			// no refresh is already in flight. While one is in flight the flag is false, so a
			// second caller skips this block and, unless isUpdate is set, gets the held expired
			// token from the reuse branch below.
			if (_token.Key && !string.IsNullOrEmpty(_token.Value.access_token) && _token.Value.IsExpires() && _isRefreshingToken) {
				_isRefreshingToken = false;
				GetInterfaces((kvpInterfaces) => {
					if (kvpInterfaces.Key) {
						// The refresh request is built from the held token and passes isUpdate
						// true, so it never reads TokenResponseModel.json. Its result, success or
						// failure, replaces _token.
						_Request<TokenRequestModel, TokenResponseModel>(kvpInterfaces.Value.token, new TokenRequestModel(_token.Value), (kvpToken) => {
							_token = kvpToken;
							if (callback != null) {
								callback(_token);
							}
							if (_token.Key) {
								// Every successful token in this method passes its panorama_count
								// to LoginInfo.
								LoginInfo.RecordPanoramaCount(_token.Value.panorama_count);
							}
							_isRefreshingToken = true;
						}, true);
					} else {
						// When the endpoint list fails, the refresh fails with it.
						_isRefreshingToken = true;
						if (callback != null) {
							callback(new KeyValuePair<bool, TokenResponseModel>(false, new TokenResponseModel()));
						}
					}
				}, false);
				return;
			}

			// A held token with an access_token is reused unless isUpdate is set; otherwise
			// credentials are required.
			if (_token.Key && !string.IsNullOrEmpty(_token.Value.access_token) && !isUpdate) {
				if (callback != null) {
					callback(_token);
				}
				return;
			} else {
				// An empty username or password fails at once with errcode -1 and the message set
				// below, without any request.
				if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) {
					if (callback != null) {
						var errorModel = new TokenResponseModel();
						errorModel.errcode = -1;
						errorModel.errmsg  = "账号或密码不正确";
						callback(new KeyValuePair<bool, TokenResponseModel>(false, errorModel));
					}
					return;
				}
			}

			GetInterfaces((kvpInterfaces) => {
				if (kvpInterfaces.Key) {
					// A digit-only username of 7 to 11 digits paired with a 6-digit password is
					// swapped before sending. For example, username "1234567" and password
					// "654321" become username "654321" and password "1234567". Non-digit input or
					// other lengths are sent as given.
					if (new Regex(@"^\d*$").IsMatch(username) && username.Length <= 11 && username.Length >= 7 && new Regex(@"^\d*$").IsMatch(password) && password.Length == 6) {
						var swap = username;
						username = password;
						password = swap;
					}
					// After any swap, a 6-digit username with a 7 to 11 digit password while
					// offline shows the network alert, logs out on dismissal, and sends nothing.
					if (new Regex(@"^\d*$").IsMatch(username) && username.Length == 6 && new Regex(@"^\d*$").IsMatch(password) && password.Length <= 11 && password.Length >= 7 && !NetworkUtility.HasNetworkConnection) {
						PopupsManager.ShowAlert("您所使用的账号级别需要联网使用，请先连接网络！", "知道了", () => {
							ModelManager.OnLogout(true);
						});
						return;
					}
					// The login passes isUpdate through, so without it a stored
					// TokenResponseModel.json answers instead of the server.
					_Request<TokenRequestModel, TokenResponseModel>(kvpInterfaces.Value.token, new TokenRequestModel(username, password), (kvpToken) => {
						// On errcode 40305 a second token request, built from the currently held
						// _token, is sent past the cache. Its result is the one stored and
						// returned.
						if (kvpToken.Value.errcode == 40305) {
							_Request<TokenRequestModel, TokenResponseModel>(kvpInterfaces.Value.token, new TokenRequestModel(_token.Value), (kvp) => {
								_token = kvp;
								if (callback != null) {
									callback(_token);
								}
								if (_token.Key) {
									LoginInfo.RecordPanoramaCount(_token.Value.panorama_count);
								}
							}, true);
						} else {
							_token = kvpToken;
							if (callback != null) {
								callback(_token);
							}
							if (_token.Key) {
								LoginInfo.RecordPanoramaCount(_token.Value.panorama_count);
							}
						}
					}, isUpdate);
				} else {
					return;
				}
			}, false);
		}

		/// <summary>
		/// Needs no token and nothing is held in memory, so each call goes to _Request, which uses
		/// AreaResponseModel.json unless isUpdate is set.
		/// </summary>
		public static void GetArea(Action<KeyValuePair<bool, AreaResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<AreaRequestModel, AreaResponseModel>(
					interfaces.area,
					new AreaRequestModel(),
					callback,
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Same path as GetArea: no token and no held copy.
		/// </summary>
		public static void GetFAQ(Action<KeyValuePair<bool, FAQResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<FAQRequestModel, FAQResponseModel>(
					interfaces.faq,
					new FAQRequestModel(),
					callback,
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Loads customers, then links each one to its trial record through GetTryout before
		/// returning. On success the callback waits for the trial lookup and runs whether or not
		/// that lookup succeeded.
		/// </summary>
		public static void GetGuest(Action<KeyValuePair<bool, GuestResponseModel>> callback, bool isUpdate = false) {
			if (_guest.Key && !isUpdate) {
				if (callback != null) {
					callback(_guest);
				}
				return;
			}

			_Get((interfaces, token) => {
				_Request<GuestRequestModel, GuestResponseModel>(
					interfaces.xguest,
					new GuestRequestModel(token),
					(kvpGuest) => {
						_guest = kvpGuest;
						// A failed customer request is returned as is, with no trial linking and
						// no file write here.
						if (!_guest.Key) {
							if (callback != null) {
								callback(_guest);
							}
							return;
						}
						GetTryout((kvpTryout) => {
							// Matching is by guest_id, and a customer with no trial record gets an
							// empty TryoutItemModel. Nothing is linked when either list is missing
							// or the trial request failed.
							if (kvpTryout.Key && kvpTryout.Value.list != null && _guest.Value.list != null) {
								foreach (var guestItem in _guest.Value.list) {
									var tryoutItem = kvpTryout.Value.list.Find((item) => {
										return (item.guest_id == guestItem.guest_id);
									});
									if (tryoutItem != null) {
										guestItem.tryoutItem = tryoutItem;
									} else {
										guestItem.tryoutItem = new TryoutItemModel();
									}
								}
							}

							// Written with the trial links included, so a later cache read brings
							// them back.
							var filePath = AppConfig.ServerDataDirectory + typeof(GuestResponseModel).Name + ".json";
							FileUtility.SaveObjectToJsonFile<GuestResponseModel>(
								filePath,
								_guest.Value
							);

							if (_guest.Value.list != null) {
								// Each guest_addtime is parsed as an int, so it must be digits.
								// The ascending sort followed by Reverse puts the largest first;
								// for example "100", "300", "200" end as 300, 200, 100.
								_guest.Value.list.Sort((leftItem, rightItem) => { return int.Parse(leftItem.guest_addtime).CompareTo(int.Parse(rightItem.guest_addtime)); });
								_guest.Value.list.Reverse();
							}

							if (callback != null) {
								callback(_guest);
							}
						}, false);
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Held like the other pairs. GetGuest, OnApplyTryout and OnSetTryoutStatus search this
		/// same list and change it in place.
		/// </summary>
		public static void GetTryout(Action<KeyValuePair<bool, TryoutResponseModel>> callback, bool isUpdate = false) {
			if (_tryout.Key && !isUpdate) {
				if (callback != null) {
					callback(_tryout);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<TryoutRequestModel, TryoutResponseModel>(
					interfaces.xtryout,
					new TryoutRequestModel(token),
					(kvp) => {
						_tryout = kvp;
						if (callback != null) {
							callback(_tryout);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Never forces the network, so a stored TimeResponseModel.json supplies the time when one
		/// exists. No token is sent.
		/// </summary>
		public static void GetTime(Action<KeyValuePair<bool, TimeResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<TimeRequestModel, TimeResponseModel>(
					interfaces.time,
					new TimeRequestModel(),
					callback,
					false
				);
			}, false);
		}

		/// <summary>
		/// On each fetch the category tree is sorted before the pair is handed back. Children are
		/// sorted recursively by stc_sort, then the top level by stc_sort with stc_id breaking
		/// ties.
		/// </summary>
		public static void GetGoodsClass(Action<KeyValuePair<bool, GoodsClassResponseModel>> callback, bool isUpdate = false) {
			if (_goodsClass.Key && !isUpdate) {
				if (callback != null) {
					callback(_goodsClass);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<GoodsClassRequestModel, GoodsClassResponseModel>(
					interfaces.goods_class,
					new GoodsClassRequestModel(token),
					(kvp) => {
						_goodsClass = kvp;

						if (_goodsClass.Value.list != null) {
							foreach (var item in _goodsClass.Value.list) {
								_ProductCategorySort(item);
							}

							// Example: items (stc_sort "2", stc_id "5"), ("1", "9") and ("2", "3")
							// end in id order 9, 3, 5. Both fields must parse as int.
							_goodsClass.Value.list.Sort((leftItem, rightItem) => {
								var result = int.Parse(leftItem.stc_sort).CompareTo(int.Parse(rightItem.stc_sort));
								return (result == 0) ? int.Parse(leftItem.stc_id).CompareTo(int.Parse(rightItem.stc_id)) : result;
							});
						}

						if (callback != null) {
							callback(_goodsClass);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Null models are skipped. Children are ordered by stc_sort alone, and List.Sort is not
		/// stable, so siblings with equal stc_sort may come out in either order.
		/// </summary>
		private static void _ProductCategorySort(GoodsClassItemModel model) {
			if (model == null) return;
			if (model.stc_children != null) {
				model.stc_children.Sort((leftItem, rightItem) => { return int.Parse(leftItem.stc_sort).CompareTo(int.Parse(rightItem.stc_sort)); });
				foreach (var item in model.stc_children) {
					_ProductCategorySort(item);
				}
			}
		}

		/// <summary>
		/// A held resource that needs a token; the reply is stored and returned unchanged.
		/// </summary>
		public static void GetGoodsCommon(Action<KeyValuePair<bool, GoodsCommonResponseModel>> callback, bool isUpdate = false) {
			if (_goodsCommon.Key && !isUpdate) {
				if (callback != null) {
					callback(_goodsCommon);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<GoodsCommonRequestModel, GoodsCommonResponseModel>(
					interfaces.goods_common,
					new GoodsCommonRequestModel(token),
					(kvp) => {
						_goodsCommon = kvp;
						if (callback != null) {
							callback(_goodsCommon);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Not held in memory. The favorite list lives in GoodsFavoriteResponseModel.json, which
		/// the add and delete actions patch and rewrite, so without isUpdate each call reads that
		/// file.
		/// </summary>
		public static void GetGoodsFavorite(Action<KeyValuePair<bool, GoodsFavoriteResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<GoodsFavoriteRequestModel, GoodsFavoriteResponseModel>(
					interfaces.goods_favorite,
					new GoodsFavoriteRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void OnUnbind(Action<KeyValuePair<bool, UnbindResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<UnbindRequestModel, UnbindResponseModel>(
					interfaces.unbind,
					new UnbindRequestModel(token),
					callback
				);
			});
		}

		/// <summary>
		/// Sent without a token, though the endpoint list is still resolved first.
		/// </summary>
		public static void OnCheckUpdate(Action<KeyValuePair<bool, CheckUpdateResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<CheckUpdateRequestModel, CheckUpdateResponseModel>(
					interfaces.check_update,
					new CheckUpdateRequestModel(),
					callback
				);
			}, false);
		}

		/// <summary>
		/// Only a successful reply that carries an item changes local data. The item is placed
		/// first in the customer list returned by GetGuest, which is the same object as _guest's
		/// model, and the customer file is rewritten. A failed reply only shows a toast.
		/// </summary>
		public static void OnAddGuest(string name, string mobile, bool isMale, Action<KeyValuePair<bool, GuestAddResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<GuestAddRequestModel, GuestAddResponseModel>(
					interfaces.add_xguest,
					new GuestAddRequestModel(token, name, mobile, isMale),
					(kvpAddGuest) => {
						if (kvpAddGuest.Key && kvpAddGuest.Value != null && kvpAddGuest.Value.item != null) {
							GetGuest((kvpGuest) => {
								if (kvpGuest.Key) {
									// A missing list is replaced on that same held model so the
									// insert is kept.
									if (kvpGuest.Value.list == null) {
										kvpGuest.Value.list = new List<GuestItemModel>();
									}
									// Index 0 is the end where GetGuest's sort puts the largest
									// guest_addtime.
									kvpGuest.Value.list.Insert(0, kvpAddGuest.Value.item);

									var filePath = AppConfig.ServerDataDirectory + typeof(GuestResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<GuestResponseModel>(
										filePath,
										kvpGuest.Value
									);
								}
								PopupsManager.ShowToastShortTime("新建客户成功！");
								if (callback != null) {
									callback(kvpAddGuest);
								}
							}, false);
						} else {
							PopupsManager.ShowToastShortTime("新建客户失败！");
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// A customer is removed locally only after a successful reply with status true. When no
		/// customer matches, Find gives null, Remove(null) removes nothing, and the file is still
		/// rewritten.
		/// </summary>
		public static void OnDeleteGuest(string guestID, Action<KeyValuePair<bool, GuestDeleteResponseModel>> callback = null) {
			_Get((interfaces, token) => {
				_Request<GuestDeleteRequestModel, GuestDeleteResponseModel>(
					interfaces.delete_guest,
					new GuestDeleteRequestModel(token, guestID),
					(kvpDelGuest) => {
						if (kvpDelGuest.Key && kvpDelGuest.Value != null && kvpDelGuest.Value.status) {
							GetGuest((kvpGuest) => {
								if (kvpGuest.Key && kvpGuest.Value.list != null) {
									kvpGuest.Value.list.Remove(
										kvpGuest.Value.list.Find((item) => {
											return item.guest_id == guestID;
										})
									);

									var filePath = AppConfig.ServerDataDirectory + typeof(GuestResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<GuestResponseModel>(
										filePath,
										kvpGuest.Value
									);
								}

								PopupsManager.ShowToastShortTime("删除客户成功！");
								if (callback != null) {
									callback(kvpDelGuest);
								}
							}, false);
						} else {
							PopupsManager.ShowToastShortTime("删除客户失败！");
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// After a successful application the new trial record is appended to the trial cache and
		/// also linked to the matching customer. Both JSON files are rewritten, the customer file
		/// only when the customer list was loaded. The callback runs in every branch.
		/// </summary>
		public static void OnApplyTryout(string guestID, Action<KeyValuePair<bool, TryoutApplyResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<TryoutApplyRequestModel, TryoutApplyResponseModel>(
					interfaces.apply_xtryout,
					new TryoutApplyRequestModel(token, guestID),
					(kvp) => {
						// On failure nothing local changes, and the reply goes straight to the
						// callback.
						if (kvp.Key) {
							GetTryout((kvpTryout) => {
								if (kvpTryout.Key) {
									if (kvpTryout.Value.list == null) {
										kvpTryout.Value.list = new List<TryoutItemModel>();
									}
									// Appended to the held trial list, the same object GetTryout
									// keeps, so the change is visible in memory before the file is
									// rewritten.
									kvpTryout.Value.list.Add(kvp.Value.item);

									var filePath = AppConfig.ServerDataDirectory + typeof(TryoutResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<TryoutResponseModel>(
										filePath,
										kvpTryout.Value
									);

									GetGuest((kvpGuest) => {
										if (kvpGuest.Key && kvpGuest.Value.list != null) {
											var findGuest = kvpGuest.Value.list.Find((item) => {
												return (item.guest_id == guestID);
											});
											if (findGuest != null) {
												findGuest.tryoutItem = kvp.Value.item;
											}
										}

										// The customer file is written only when the customer list
										// was loaded.
										if (kvpGuest.Key) {
											var guestFilePath = AppConfig.ServerDataDirectory + typeof(GuestResponseModel).Name + ".json";
											FileUtility.SaveObjectToJsonFile<GuestResponseModel>(
												guestFilePath,
												kvpGuest.Value
											);
										}

										if (callback != null) {
											callback(kvp);
										}
									}, false);
								} else if (callback != null) {
									callback(kvp);
								}
							}, false);
						} else if (callback != null) {
							callback(kvp);
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// Gets the server time first and sends it with the name and mobile; no token is used. If
		/// the time request fails, no request is sent.
		/// </summary>
		public static void OnApplyOfficialTryout(string name, string mobile, Action<KeyValuePair<bool, OfficialTryoutApplyResponseModel>> callback) {
			GetTime((kvp) => {
				if (kvp.Key) {
					_Get((interfaces, token) => {
						_Request<OfficialTryoutApplyRequestModel, OfficialTryoutApplyResponseModel>(
							interfaces.apply_official_xtryout,
							new OfficialTryoutApplyRequestModel(name, mobile, kvp.Value.time),
							callback,
							false
						);
					}, false);
				}
			});
		}

		/// <summary>
		/// Looks up the customer's trial record by guest_id. With a record, it sends the new
		/// status. Without one, it applies for a trial instead and reshapes that reply into a
		/// TryoutStatusSetResponseModel carrying the new item, or an empty one when the application
		/// failed.
		/// </summary>
		public static void OnSetTryoutStatus(string guestID, SwitchType status, Action<KeyValuePair<bool, TryoutStatusSetResponseModel>> callback) {
			GetTryout((kvpTryout) => {
				TryoutItemModel tryoutItem = null;
				if (kvpTryout.Key && kvpTryout.Value.list != null) {
					tryoutItem = kvpTryout.Value.list.Find((item) => {
						return (item.guest_id == guestID);
					});
				}
				if (tryoutItem != null) {
					_Get((interfaces, token) => {
						_Request<TryoutStatusSetRequestModel, TryoutStatusSetResponseModel>(
							interfaces.set_xtryout_status,
							new TryoutStatusSetRequestModel(token, tryoutItem.tryout_id, ((int)status).ToString()),
							(kvp) => {
								if (kvp.Key) {
									// tryoutItem is the same object held in the trial cache,
									// and may be the one linked to a customer. Changing it
									// here changes both, and both files are then saved, the
									// customer file only when the customer list was loaded.
									tryoutItem.tryout_status = ((int)status).ToString();

									var tryoutFilePath = AppConfig.ServerDataDirectory + typeof(TryoutResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<TryoutResponseModel>(tryoutFilePath, kvpTryout.Value);

									// Uses the held _guest rather than calling GetGuest, so no
									// customer request is made here.
									if (_guest.Key) {
										var guestFilePath = AppConfig.ServerDataDirectory + typeof(GuestResponseModel).Name + ".json";
										FileUtility.SaveObjectToJsonFile<GuestResponseModel>(guestFilePath, _guest.Value);
									}
								}
								if (callback != null) {
									// The found record is attached whether or not the request
									// succeeded; after a failure it still holds its old status.
									kvp.Value.tryoutItem = tryoutItem;
									callback(kvp);
								}
							},
							false
						);
					});
				} else {
					OnApplyTryout(guestID, (kvp) => {
						if (callback != null) {
							var model = new TryoutStatusSetResponseModel();
							model.tryoutItem = kvp.Key ? kvp.Value.item : new TryoutItemModel();
							callback(new KeyValuePair<bool, TryoutStatusSetResponseModel>(kvp.Key, model));
						}
					});
				}
			}, false);
		}

		/// <summary>
		/// The callback runs as soon as the server answers, and the local favorite file is patched
		/// afterwards. A caller reading GetGoodsFavorite inside the callback therefore sees the old
		/// list.
		/// </summary>
		public static void OnAddGoodsFavorite(string productID, Action<KeyValuePair<bool, GoodsFavoriteAddResponseModel>> callback) {
			var list = new List<GoodsFavoriteItemModel>();
			list.Add(new GoodsFavoriteItemModel(productID));
			_Get((interfaces, token) => {
				_Request<GoodsFavoriteAddRequestModel, GoodsFavoriteAddResponseModel>(
					interfaces.add_goods_favorite,
					new GoodsFavoriteAddRequestModel(token, list),
					(kvp) => {
						if (callback != null) {
							callback(kvp);
						}
						if (kvp.Key) {
							GetGoodsFavorite((kvpFavorite) => {
								if (kvpFavorite.Key) {
									if (kvpFavorite.Value.list == null) {
										kvpFavorite.Value.list = new List<GoodsFavoriteItemModel>();
									}
									// An id already present leaves the file untouched, so adding
									// the same product twice stores it once.
									if (kvpFavorite.Value.list.Exists((item) => {
										return (item.goods_commonid == productID);
									})) {
										return;
									}

									kvpFavorite.Value.list.Add(new GoodsFavoriteItemModel(productID));

									var filePath = AppConfig.ServerDataDirectory + typeof(GoodsFavoriteResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<GoodsFavoriteResponseModel>(
										filePath,
										kvpFavorite.Value
									);
								}
							}, false);
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// Same order as adding: the callback runs first, then the favorite file is patched. The
		/// file is rewritten even when no entry matched.
		/// </summary>
		public static void OnDelGoodsFavorite(string productID, Action<KeyValuePair<bool, GoodsFavoriteDeleteResponseModel>> callback) {
			var list = new List<GoodsFavoriteItemModel>();
			list.Add(new GoodsFavoriteItemModel(productID));
			_Get((interfaces, token) => {
				_Request<GoodsFavoriteDeleteRequestModel, GoodsFavoriteDeleteResponseModel>(
					interfaces.del_goods_favorite,
					new GoodsFavoriteDeleteRequestModel(token, list),
					(kvp) => {
						if (callback != null) {
							callback(kvp);
						}
						if (kvp.Key) {
							GetGoodsFavorite((kvpFavorite) => {
								if (kvpFavorite.Key && kvpFavorite.Value.list != null) {
									kvpFavorite.Value.list.Remove(
										kvpFavorite.Value.list.Find((item) => {
											return (item.goods_commonid == productID);
										})
									);

									var filePath = AppConfig.ServerDataDirectory + typeof(GoodsFavoriteResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<GoodsFavoriteResponseModel>(
										filePath,
										kvpFavorite.Value
									);
								}
							}, false);
						}
					},
					false
				);
			});
		}

		public static void OnRecordSchemeShare(string sceneID, SharePlatformType shareType, string[] productIDs, string[] areaIDs, string desc, Texture2D tex2D, Action<KeyValuePair<bool, RecordSchemeShareResponseModel>> callback) {
			// Only the OfficialWebsite share type uploads an image, as a PNG data URI; tex2D must
			// be non-null in that case. The other types send null.
			var base64Image = (shareType == SharePlatformType.OfficialWebsite) ? "data:image/png;base64," + CryptographyUtility.EncryptBase64(tex2D.EncodeToPNG()) : null;
			// Requires a token. The reply goes straight to the callback, with nothing held or
			// patched.
			_Get((interfaces, token) => {
				_Request<RecordSchemeShareRequestModel, RecordSchemeShareResponseModel>(
					interfaces.record_scheme_share,
					new RecordSchemeShareRequestModel(token, sceneID, shareType, productIDs, base64Image, areaIDs, desc),
					callback,
					false
				);
			});
		}

		/// <summary>
		/// The company and smart-home resources below share one shape: a token is required, nothing
		/// is held in memory, and the response type's JSON file answers unless isUpdate is set.
		/// </summary>
		public static void GetCompanyInfo(Action<KeyValuePair<bool, CompanyInfoResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<CompanyInfoRequestModel, CompanyInfoResponseModel>(
					interfaces.company_info,
					new CompanyInfoRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetCompanyResource(Action<KeyValuePair<bool, CompanyResourceResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<CompanyResourceRequestModel, CompanyResourceResponseModel>(
					interfaces.company_resource,
					new CompanyResourceRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetCompanyResourceCategory(Action<KeyValuePair<bool, CompanyResourceCategoryResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<CompanyResourceCategoryRequestModel, CompanyResourceCategoryResponseModel>(
					interfaces.company_resource_category,
					new CompanyResourceCategoryRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetCompanyAgency(Action<KeyValuePair<bool, CompanyAgencyResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<CompanyAgencyRequestModel, CompanyAgencyResponseModel>(
					interfaces.company_agency,
					new CompanyAgencyRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetCompanyPanorama(Action<KeyValuePair<bool, CompanyPanoramaResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<CompanyPanoramaRequestModel, CompanyPanoramaResponseModel>(
					interfaces.company_panorama,
					new CompanyPanoramaRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetSmartHomeInfo(Action<KeyValuePair<bool, SmartHomeInfoResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<SmartHomeInfoRequestModel, SmartHomeInfoResponseModel>(
					interfaces.smart_home_info,
					new SmartHomeInfoRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetSmartHomeCategory(Action<KeyValuePair<bool, SmartHomeCategoryResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<SmartHomeCategoryRequestModel, SmartHomeCategoryResponseModel>(
					interfaces.smart_home_category,
					new SmartHomeCategoryRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetSmartHomeProduct(Action<KeyValuePair<bool, SmartHomeProductResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<SmartHomeProductRequestModel, SmartHomeProductResponseModel>(
					interfaces.smart_home_product,
					new SmartHomeProductRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		public static void GetSmartHomeVideo(Action<KeyValuePair<bool, SmartHomeVideoResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<SmartHomeVideoRequestModel, SmartHomeVideoResponseModel>(
					interfaces.smart_home_video,
					new SmartHomeVideoRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		/// <summary>
		/// Requested without a token and not held in memory.
		/// </summary>
		public static void GetOfficialInfo(Action<KeyValuePair<bool, OfficialInfoResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<OfficialInfoRequestModel, OfficialInfoResponseModel>(
					interfaces.official_info,
					new OfficialInfoRequestModel(),
					callback,
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Held in memory, but requested without a token.
		/// </summary>
		public static void GetOfficialResourceDir(Action<KeyValuePair<bool, OfficialResourceDirResponseModel>> callback, bool isUpdate = false) {
			if (_officialResourceDir.Key && !isUpdate) {
				if (callback != null) {
					callback(_officialResourceDir);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<OfficialResourceDirRequestModel, OfficialResourceDirResponseModel>(
					interfaces.official_resource_dir,
					new OfficialResourceDirRequestModel(),
					(kvp) => {
						_officialResourceDir = kvp;
						if (callback != null) {
							callback(_officialResourceDir);
						}
					},
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Only successful replies are sorted. Each entry's category_list must be non-null and is
		/// ordered by order, then id, both as integers; for two items with order "1" and ids "4"
		/// and "2", id 2 comes first. The pair is stored after sorting.
		/// </summary>
		public static void GetPavingCategory(Action<KeyValuePair<bool, PavingCategoryResponseModel>> callback, bool isUpdate = false) {
			if (_pavingCategory.Key && !isUpdate) {
				if (callback != null) {
					callback(_pavingCategory);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<PavingCategoryRequestModel, PavingCategoryResponseModel>(
					interfaces.paving_category,
					new PavingCategoryRequestModel(token),
					(kvp) => {
						if (kvp.Key && kvp.Value != null && kvp.Value.list != null) {
							foreach (var dictItem in kvp.Value.list) {
								dictItem.category_list.Sort((leftItem, rightItem) => {
									var result = int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
									return (result == 0) ? int.Parse(leftItem.id).CompareTo(int.Parse(rightItem.id)) : result;
								});
							}
						}

						_pavingCategory = kvp;
						if (callback != null) {
							callback(_pavingCategory);
						}
					},
					isUpdate
				);
			});
		}

		public static void GetPavingType(Action<KeyValuePair<bool, PavingTypeResponseModel>> callback, bool isUpdate = false) {
			if (_pavingType.Key && !isUpdate) {
				if (callback != null) {
					callback(_pavingType);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<PavingTypeRequestModel, PavingTypeResponseModel>(
					interfaces.paving_type,
					new PavingTypeRequestModel(token),
					(kvp) => {
						_pavingType = kvp;
						if (callback != null) {
							callback(_pavingType);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Held in memory and requested without a token.
		/// </summary>
		public static void GetProductType(Action<KeyValuePair<bool, ProductTypeResponseModel>> callback, bool isUpdate = false) {
			if (_productType.Key && !isUpdate) {
				if (callback != null) {
					callback(_productType);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<ProductTypeRequestModel, ProductTypeResponseModel>(
					interfaces.product_type,
					new ProductTypeRequestModel(),
					(kvp) => {
						_productType = kvp;
						if (callback != null) {
							callback(_productType);
						}
					},
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// A successful reply's list is replaced by a filtered copy and sorted by order parsed as
		/// int. Equal orders may come out in either order, since List.Sort is not stable. The list
		/// must be non-null whenever Key is true.
		/// </summary>
		public static void GetHouseType(Action<KeyValuePair<bool, HouseTypeResponseModel>> callback, bool isUpdate = false) {
			if (_houseType.Key && !isUpdate) {
				if (callback != null) {
					callback(_houseType);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<HouseTypeRequestModel, HouseTypeResponseModel>(
					interfaces.house_type,
					new HouseTypeRequestModel(),
					(kvp) => {
						if (kvp.Key) {
							// Only the visible house types are kept.
							kvp.Value.list = kvp.Value.list.FindAll((item) => {
								return (item.visible == "1");
							});
							kvp.Value.list.Sort((leftItem, rightItem) => {
								return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
							});
						}

						_houseType = kvp;
						if (callback != null) {
							callback(_houseType);
						}
					},
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Same filter and sort as GetHouseType; visible must equal "1" exactly.
		/// </summary>
		public static void GetStyleType(Action<KeyValuePair<bool, StyleTypeResponseModel>> callback, bool isUpdate = false) {
			if (_styleType.Key && !isUpdate) {
				if (callback != null) {
					callback(_styleType);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<StyleTypeRequestModel, StyleTypeResponseModel>(
					interfaces.style_type,
					new StyleTypeRequestModel(),
					(kvp) => {
						if (kvp.Key) {
							kvp.Value.list = kvp.Value.list.FindAll((item) => {
								return (item.visible == "1");
							});
							kvp.Value.list.Sort((leftItem, rightItem) => {
								return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
							});
						}

						_styleType = kvp;
						if (callback != null) {
							callback(_styleType);
						}
					},
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// Within each group, rooms are sorted ascending by GetRecentOpenTimestamp, then
		/// update_time, then id, and the list is reversed, so larger values come first. For two
		/// rooms with equal open timestamps and update_time 50 and 80, the one with 80 is listed
		/// first.
		/// </summary>
		public static void GetRoomScene(Action<KeyValuePair<bool, RoomSceneResponseModel>> callback, bool isUpdate = false) {
			if (_roomScene.Key && !isUpdate) {
				if (callback != null) {
					callback(_roomScene);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<RoomSceneRequestModel, RoomSceneResponseModel>(
					interfaces.room_scene,
					new RoomSceneRequestModel(token),
					(kvp) => {
						_roomScene = kvp;

						if (_roomScene.Key && _roomScene.Value.list != null) {
							foreach (var dictItem in _roomScene.Value.list) {
								if (dictItem.room_list != null) {
									dictItem.room_list.Sort((x, y) => {
										var result = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
										if (result == 0) {
											// update_time and id must both parse as int.
											result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
										}
										return (result == 0) ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
									});
									dictItem.room_list.Reverse();
								}
							}
						}

						if (callback != null) {
							callback(_roomScene);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Same three-key, largest-first ordering as GetRoomScene, applied to each group's list.
		/// </summary>
		public static void GetHouseScene(Action<KeyValuePair<bool, HouseSceneResponseModel>> callback, bool isUpdate = false) {
			if (_houseScene.Key && !isUpdate) {
				if (callback != null) {
					callback(_houseScene);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<HouseSceneRequestModel, HouseSceneResponseModel>(
					interfaces.house_scene,
					new HouseSceneRequestModel(token),
					(kvp) => {
						_houseScene = kvp;

						if (_houseScene.Key && _houseScene.Value.list != null) {
							foreach (var dictItem in _houseScene.Value.list) {
								if (dictItem.list != null) {
									dictItem.list.Sort((x, y) => {
										var result = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
										if (result == 0) {
											result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
										}
										return (result == 0) ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
									});
									dictItem.list.Reverse();
								}
							}
						}

						if (callback != null) {
							callback(_houseScene);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Same visibility filter and order sort as GetHouseType.
		/// </summary>
		public static void GetRoomType(Action<KeyValuePair<bool, RoomTypeResponseModel>> callback, bool isUpdate = false) {
			if (_roomType.Key && !isUpdate) {
				if (callback != null) {
					callback(_roomType);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<RoomTypeRequestModel, RoomTypeResponseModel>(
					interfaces.room_type,
					new RoomTypeRequestModel(),
					(kvp) => {
						if (kvp.Key) {
							kvp.Value.list = kvp.Value.list.FindAll((item) => {
								return (item.visible == "1");
							});
							kvp.Value.list.Sort((leftItem, rightItem) => {
								return int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
							});
						}

						_roomType = kvp;
						if (callback != null) {
							callback(_roomType);
						}
					},
					isUpdate
				);
			}, false);
		}

		/// <summary>
		/// A held resource that needs a token.
		/// </summary>
		public static void GetUserResource(Action<KeyValuePair<bool, UserResourceResponseModel>> callback, bool isUpdate = false) {
			if (_userResource.Key && !isUpdate) {
				if (callback != null) {
					callback(_userResource);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<UserResourceRequestModel, UserResourceResponseModel>(
					interfaces.user_resource,
					new UserResourceRequestModel(token),
					(kvp) => {
						_userResource = kvp;
						if (callback != null) {
							callback(_userResource);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Needs a token and is not held in memory.
		/// </summary>
		public static void GetStoreInfo(Action<KeyValuePair<bool, StoreInfoResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<StoreInfoRequestModel, StoreInfoResponseModel>(
					interfaces.store_info,
					new StoreInfoRequestModel(token),
					callback,
					isUpdate
				);
			});
		}

		/// <summary>
		/// Sorted by creation_time parsed as int, with empty values counting as 0, then reversed.
		/// For example "", "20", "10" end as "20", "10", "".
		/// </summary>
		public static void GetPanorama(Action<KeyValuePair<bool, PanoramaResponseModel>> callback, bool isUpdate = false) {
			if (_panorama.Key && !isUpdate) {
				if (callback != null) {
					callback(_panorama);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<PanoramaRequestModel, PanoramaResponseModel>(
					interfaces.panorama,
					new PanoramaRequestModel(token),
					(kvp) => {
						_panorama = kvp;

						if (_panorama.Key && _panorama.Value.list != null) {
							_panorama.Value.list.Sort((leftItem, rightItem) => {
								var left = string.IsNullOrEmpty(leftItem.creation_time) ? 0 : int.Parse(leftItem.creation_time);
								var right = string.IsNullOrEmpty(rightItem.creation_time) ? 0 : int.Parse(rightItem.creation_time);
								return left.CompareTo(right);
							});
							_panorama.Value.list.Reverse();
						}

						if (callback != null) {
							callback(_panorama);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Goes through the token lookup in _Get even though the request is built without the
		/// token.
		/// </summary>
		public static void GetPanoramaTitle(Action<KeyValuePair<bool, PanoramaTitleResponseModel>> callback, bool isUpdate = false) {
			_Get((interfaces, token) => {
				_Request<PanoramaTitleRequestModel, PanoramaTitleResponseModel>(
					interfaces.panorama_title,
					new PanoramaTitleRequestModel(),
					callback,
					isUpdate
				);
			});
		}

		/// <summary>
		/// On a successful reply with an item, the new panorama goes first in the held panorama
		/// list unless one with the same id is already there. The file is written only when the
		/// item was inserted. Failure shows a toast and still calls back.
		/// </summary>
		public static void OnPanoramaAdded(string[] productIDs, string[] seamIds, string name, string thumbnialBase64, string frontBase64, string backBase64, string leftBase64, string rightBase64, string upBase64, string downBase64, Action<KeyValuePair<bool, PanoramaAddResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<PanoramaAddRequestModel, PanoramaAddResponseModel>(
					interfaces.panorama_add,
					new PanoramaAddRequestModel(token, productIDs, seamIds, name, thumbnialBase64, frontBase64, backBase64, leftBase64, rightBase64, upBase64, downBase64),
					(kvp) => {
						if (kvp.Key && kvp.Value != null && kvp.Value.item != null) {
							GetPanorama((kvpPano) => {
								if (kvpPano.Key) {
									if (kvpPano.Value.list == null) {
										kvpPano.Value.list = new List<PanoramaItemModel>();
									}
									if (!kvpPano.Value.list.Exists((item) => { return (item.id == kvp.Value.item.id); })) {
										kvpPano.Value.list.Insert(0, kvp.Value.item);

										var filePath = AppConfig.ServerDataDirectory + typeof(PanoramaResponseModel).Name + ".json";
										FileUtility.SaveObjectToJsonFile<PanoramaResponseModel>(
											filePath,
											kvpPano.Value
										);
									}
								}
								if (callback != null) {
									callback(kvp);
								}
							}, false);
						} else {
							PopupsManager.ShowToastShortTime("全景创建失败！");
							if (callback != null) {
								callback(kvp);
							}
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// After a confirmed delete, the local item's cached assets are cleaned, the item is
		/// removed from the held list, and the file is rewritten. An id with no match removes
		/// nothing.
		/// </summary>
		public static void OnPanoramaDeleted(string panoramaID, Action<KeyValuePair<bool, PanoramaDeleteResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<PanoramaDeleteRequestModel, PanoramaDeleteResponseModel>(
					interfaces.panorama_delete,
					new PanoramaDeleteRequestModel(token, panoramaID),
					(kvp) => {
						if (kvp.Key && kvp.Value != null && kvp.Value.status) {
							GetPanorama((kvpPano) => {
								if (kvpPano.Key && kvpPano.Value.list != null) {
									var item = kvpPano.Value.list.Find((model) => {
										return model.id == panoramaID;
									});

									if (item != null) {
										item.CleanAssetFromCache();
									}

									kvpPano.Value.list.Remove(item);

									var filePath = AppConfig.ServerDataDirectory + typeof(PanoramaResponseModel).Name + ".json";
									FileUtility.SaveObjectToJsonFile<PanoramaResponseModel>(
										filePath,
										kvpPano.Value
									);
								}

								PopupsManager.ShowToastShortTime("删除成功！");
								if (callback != null) {
									callback(kvp);
								}
							}, false);
						} else {
							PopupsManager.ShowToastShortTime("删除失败！");
							if (callback != null) {
								callback(kvp);
							}
						}
					},
					false
				);
			});
		}

		/// <summary>
		/// Needs a token; the reply is passed through unchanged.
		/// </summary>
		public static void OnPanoramaUnused(Action<KeyValuePair<bool, PanoramaUnusedResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<PanoramaUnusedRequestModel, PanoramaUnusedResponseModel>(
					interfaces.panorama_unused,
					new PanoramaUnusedRequestModel(token),
					callback
				);
			});
		}

		/// <summary>
		/// Sorted by order as int, with ties broken by initial using string.CompareTo, which is
		/// culture-sensitive.
		/// </summary>
		public static void GetCity(Action<KeyValuePair<bool, CityResponseModel>> callback, bool isUpdate = false) {
			if (_city.Key && !isUpdate) {
				if (callback != null) {
					callback(_city);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<CityRequestModel, CityResponseModel>(
					interfaces.city,
					new CityRequestModel(token),
					(kvp) => {
						_city = kvp;
						if (_city.Key && _city.Value.list != null) {
							_city.Value.list.Sort((leftItem, rightItem) => {
								var result = int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
								return (result == 0) ? leftItem.initial.CompareTo(rightItem.initial) : result;
							});
						}
						if (callback != null) {
							callback(_city);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Each group's list is sorted by order as int, but id ties compare as strings, so "10"
		/// sorts before "9".
		/// </summary>
		public static void GetRealEstate(Action<KeyValuePair<bool, RealEstateResponseModel>> callback, bool isUpdate = false) {
			if (_realEstate.Key && !isUpdate) {
				if (callback != null) {
					callback(_realEstate);
				}
				return;
			}
			_Get((interfaces, token) => {
				_Request<RealEstateRequestModel, RealEstateResponseModel>(
					interfaces.real_estate,
					new RealEstateRequestModel(token),
					(kvp) => {
						_realEstate = kvp;

						if (_realEstate.Key && _realEstate.Value.list != null) {
							foreach (var dictItem in _realEstate.Value.list) {
								if (dictItem.list != null) {
									dictItem.list.Sort((leftItem, rightItem) => {
										var result = int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
										return (result == 0) ? leftItem.id.CompareTo(rightItem.id) : result;
									});
								}
							}
						}

						if (callback != null) {
							callback(_realEstate);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Same rule as GetRealEstate: order is compared as a number and id as text.
		/// </summary>
		public static void GetSeamCategory(Action<KeyValuePair<bool, SeamCategoryResponseModel>> callback, bool isUpdate = false) {
			if (_seamCategory.Key && !isUpdate) {
				if (callback != null) {
					callback(_seamCategory);
				}
				return;
			}

			_Get((interfaces, token) => {
				_Request<SeamCategoryRequestModel, SeamCategoryResponseModel>(
					interfaces.seam_category,
					new SeamCategoryRequestModel(token),
					(kvp) => {
						_seamCategory = kvp;
						if (_seamCategory.Key && _seamCategory.Value.list != null) {
							_seamCategory.Value.list.Sort((leftItem, rightItem) => {
								var result = int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
								return (result == 0) ? leftItem.id.CompareTo(rightItem.id) : result;
							});
						}
						if (callback != null) {
							callback(_seamCategory);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// Same per-group ordering as GetRealEstate: numeric order, then text id.
		/// </summary>
		public static void GetSeam(Action<KeyValuePair<bool, SeamResponseModel>> callback, bool isUpdate = false) {
			if (_seam.Key && !isUpdate) {
				if (callback != null) {
					callback(_seam);
				}
				return;
			}

			_Get((interfaces, token) => {
				_Request<SeamRequestModel, SeamResponseModel>(
					interfaces.seam,
					new SeamRequestModel(token),
					(kvp) => {
						_seam = kvp;

						if (_seam.Key && _seam.Value.list != null) {
							foreach (var dictItem in _seam.Value.list) {
								if (dictItem.list != null) {
									dictItem.list.Sort((leftItem, rightItem) => {
										var result = int.Parse(leftItem.order).CompareTo(int.Parse(rightItem.order));
										return (result == 0) ? leftItem.id.CompareTo(rightItem.id) : result;
									});
								}
							}
						}

						if (callback != null) {
							callback(_seam);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// A held resource that needs a token; the reply is stored and returned unchanged.
		/// </summary>
		public static void GetProductFitting(Action<KeyValuePair<bool, ProductFittingResponseModel>> callback, bool isUpdate = false) {
			if (_productFitting.Key && !isUpdate) {
				if (callback != null) {
					callback(_productFitting);
				}
				return;
			}

			_Get((interfaces, token) => {
				_Request<ProductFittingRequestModel, ProductFittingResponseModel>(
					interfaces.product_fitting,
					new ProductFittingRequestModel(token),
					(kvp) => {
						_productFitting = kvp;
						if (callback != null) {
							callback(_productFitting);
						}
					},
					isUpdate
				);
			});
		}

		public static void GetCases(Action<KeyValuePair<bool, CasesResponseModel>> callback, bool isUpdate = false) {
			if (_cases.Key && !isUpdate) {
				if (callback != null) {
					callback(_cases);
				}
				return;
			}

			_Get((interfaces, token) => {
				_Request<CasesRequestModel, CasesResponseModel>(
					interfaces.cases,
					new CasesRequestModel(token),
					(kvp) => {
						_cases = kvp;
						if (callback != null) {
							callback(_cases);
						}
					},
					isUpdate
				);
			});
		}

		/// <summary>
		/// The three analysis reports below need a token, keep nothing, and pass the reply straight
		/// through.
		/// </summary>
		public static void OnAnalysisLogin(Action<KeyValuePair<bool, AnalysisLoginResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<AnalysisLoginRequestModel, AnalysisLoginResponseModel>(
					interfaces.analysis_login,
					new AnalysisLoginRequestModel(token),
					callback
				);
			});
		}

		public static void OnAnalysisScene(string roomSceneID, Action<KeyValuePair<bool, AnalysisSceneResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<AnalysisSceneRequestModel, AnalysisSceneResponseModel>(
					interfaces.analysis_scene,
					new AnalysisSceneRequestModel(token, roomSceneID),
					callback
				);
			});
		}

		public static void OnAnalysisProduct(string productID, Action<KeyValuePair<bool, AnalysisProductResponseModel>> callback) {
			_Get((interfaces, token) => {
				_Request<AnalysisProductRequestModel, AnalysisProductResponseModel>(
					interfaces.analysis_product,
					new AnalysisProductRequestModel(token, productID),
					callback
				);
			});
		}


		/// <summary>
		/// Shared by every request here. The cache key is only the response type name, so all calls
		/// with the same R read and write one file, such as GuestResponseModel.json. With isUpdate
		/// false an existing file always wins and no request is sent. The file exists only if
		/// RequestModel.Send or one of the actions above wrote it.
		/// </summary>
		private static void _Request<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback, bool isUpdate = false) where T : RequestModel where R : ResponseModel, new() {
			var filePath = AppConfig.ServerDataDirectory + typeof(R).Name + ".json";
			if (File.Exists(filePath) && !isUpdate) {
				var cacheModel = FileUtility.LoadObjectFromJsonFile<R>(filePath);
				// The cached model is reported with Key true whatever it contains.
				var kvp = new KeyValuePair<bool, R>(true, cacheModel);
				if (callback != null) {
					callback(kvp);
				}
			} else {
				// A null request sends nothing, and the callback is not called.
				if (request == null) {
					return;
				}
				request.Send<T, R>(url, request, callback);
			}
		}

		/// <summary>
		/// Runs onRequest once the endpoint list is known. With requestToken true and stored
		/// credentials, it first obtains a token through GetToken; otherwise it passes an empty
		/// TokenResponseModel. A failed endpoint list still reaches onRequest, carrying whatever
		/// model the failure produced.
		/// </summary>
		private static void _Get(Action<InterfacesResponseModel, TokenResponseModel> onRequest, bool requestToken = true) {
			if (onRequest == null) {
				return;
			}
			GetInterfaces((kvpInterfaces) => {
				if (kvpInterfaces.Key) {
					var loginInfo = LoginInfo.Read();
					if (requestToken && !string.IsNullOrEmpty(loginInfo.Account) && !string.IsNullOrEmpty(loginInfo.Password)) {
						GetToken(loginInfo.Account, loginInfo.Password, (kvpToken) => {
							// The token model is passed on even when the token request failed. If
							// GetToken returns without calling back, as in its offline alert
							// branches, onRequest never runs.
							onRequest(kvpInterfaces.Value, kvpToken.Value);
						}, false);
					} else {
						onRequest(kvpInterfaces.Value, new TokenResponseModel());
					}
				} else {
					onRequest(kvpInterfaces.Value, new TokenResponseModel());
				}
			}, false);
		}
	}
}
