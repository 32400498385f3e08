/*
 * Handles AlterarEmpresa by sending its identity and new name through the bus as an
 * AlterarNomeEmpresa command and returning the events that come back, so changing a company here
 * consists of a rename only.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Empresas
{
   internal sealed class CasoUsoAlterarEmpresa : CommandHandler<AlterarEmpresa>
   {
      private readonly Bus bus;

      public CasoUsoAlterarEmpresa(Bus bus) => this.bus = bus;

      public async Task<IEnumerable<EventMessage>> Handle(AlterarEmpresa request,
                                                          CancellationToken cancellationToken)
      {
         var eventos = new List<EventMessage>();

         // Events returned by the bus, failure events included, are passed through unchanged.
         eventos.AddRange(await bus.Send(new AlterarNomeEmpresa(request.Identidade, request.NovoNome),
                                         cancellationToken).NoSync());
         return eventos;
      }
   }
}
