<!DOCTYPE html>
<!-- 公司排名查询页面的替身：排名窗口的浏览器控件打开它，程序按 id 读写下面的元素并调用下面的脚本函数 -->
<html>
<head>
<meta charset="utf-8" />
<title>关键词排名查询</title>
<style>
  body { font-size: 12px; font-family: sans-serif; }
  table { border-collapse: collapse; width: 100%; }
  td { border: 1px solid #ccc; padding: 2px 4px; }
  #msg { color: #0073d3; }
</style>
</head>
<body>
<span id="type" style="display:none">0</span>
<span id="issearch" style="display:none">0</span>
<div>
  搜索引擎：
  <label><input type="checkbox" id="cbbaidu" checked="checked" />百度</label>
  <label><input type="checkbox" id="cb360" checked="checked" />360</label>
  <label><input type="checkbox" id="cbsogou" checked="checked" />搜狗</label>
  <label><input type="checkbox" id="cbsm" />神马（移动）</label>
  <label><input type="checkbox" id="cbsogoum" />搜狗（移动）</label>
  <label><input type="checkbox" id="cbbaidum" />百度（移动）</label>
  <label><input type="checkbox" id="cbsmt" checked="checked" />商贸通词</label>
  <label><input type="checkbox" id="yahoo" checked="checked" />Yahoo</label>
  <label><input type="checkbox" id="google" checked="checked" />Google</label>
  <label><input type="checkbox" id="aol" />AOL</label>
  <label><input type="checkbox" id="ask" />Ask</label>
  <label><input type="checkbox" id="bing" />Bing</label>
</div>
<div>
  查询页数：<select id="page"><option value="1">1</option><option value="2">2</option><option value="5">5</option></select>
  <select id="pages" style="display:none"><option value="1">1</option><option value="3">3</option></select>
  线程数：<select id="thread"><option value="1">1</option><option value="5" selected="selected">5</option><option value="10">10</option></select>
  <label><input type="checkbox" id="cbshow" checked="checked" />显示无排名的关键词</label>
  <input type="button" id="btnsearch" value="开始查询" />
  进度：<span id="progress">0%</span>
  关键词数：<span id="keywordcount"></span>
</div>
<div><span id="divhistory"></span><input type="button" id="btnhistory" value="查看" /> 关键词：<span id="keycount"></span><span id="keycount1"></span></div>
<div id="msg"></div>
<div id="wait" style="display:none"></div>
<div id="table"></div>
<script>
  var header = "<tr><td>序号</td><td>关键词</td><td>搜索引擎</td><td>排名</td><td>趋势</td><td>预计访问</td><td>结果</td></tr>";
  function $(id) { return document.getElementById(id); }
  function message(text) { $("msg").innerHTML = text; }
  function whilemessage(text, show) { $("wait").innerHTML = text; $("wait").style.display = show ? "" : "none"; }
  function results() {
    var t = $("table").getElementsByTagName("table")[0];
    if (!t) { $("table").innerHTML = '<table name="newtable"><tbody>' + header + '</tbody></table>'; t = $("table").getElementsByTagName("table")[0]; }
    return t.tBodies[0];
  }
  function clearRow() { $("table").innerHTML = ""; results(); }
  function check() { $("btnsearch").disabled = true; message("正在查询排名..."); }
  function checkend() { $("btnsearch").disabled = false; message("排名查询完成！"); }
  function selecthistory() { var h = $("history"); if (h) h.onchange = function () { $("btnhistory").click(); }; }
  // 国内：insertRow(json, 序号)，行 id 为 tr + typeindex + 序号；国外：insertRow("关键词,各搜索引擎结果", 关键词总数, 序号)
  function insertRow(data, count, index) {
    var tr = results().insertRow(-1);
    if (index === undefined) {
      var item = eval(data)[0];
      tr.id = "tr" + item.typeindex + count;
      var cells = [count, item.key, item.yinqing, item.paiming, "", "", ""];
    } else {
      var cells = [index].concat(data.split(","));
      message("已查询 " + index + " / " + count);
    }
    for (var i = 0; i < cells.length; i++) tr.insertCell(-1).innerHTML = cells[i];
  }
</script>
</body>
</html>
