// Calls a page's [AjaxPro.AjaxMethod] through the ajaxpro handler and hands its answer to done.
function callAjax(pageClass, method, args, done) {
    var xhr = new XMLHttpRequest();
    xhr.open("POST", "/ajaxpro/" + pageClass + ",NgBook.Web.ashx", true);
    xhr.setRequestHeader("X-AjaxPro-Method", method);
    xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
    xhr.onload = function () {
        var answer = JSON.parse(xhr.responseText);
        done(answer && answer.error ? "false," + answer.error : answer);
    };
    xhr.send(JSON.stringify(args));
}
// Shows an answer such as "true,删除成功" and reloads the page when it starts with true.
function showAnswer(answer) {
    alert(answer.substring(answer.indexOf(",") + 1));
    if (answer.indexOf("true") === 0) {
        location.reload();
    }
}
