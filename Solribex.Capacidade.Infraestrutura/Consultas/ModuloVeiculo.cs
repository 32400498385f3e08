using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias : QueryHandler<ObterSomaReferenciasFrota, SomaReferenciasFrota>
    {
        public async Task<SomaReferenciasFrota> Handle(ObterSomaReferenciasFrota request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken).NoSync());
    }
}
